/*
 * Parses and writes the license details returned for a user: a maximum device count plus a list of
 * license records. FromXElement reads the MaxDevices child and hands each child of the Licenses
 * element to LicenseMetaData.FromXElement, keeping the non-null results. AppendToDocument writes
 * the same structure back and delegates each record to LicenseMetaData.AppendToDocument. It adds
 * explanatory XML comments only when the output definition asks for them.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class GetLicenseDetailsForUserResult : ConfigElement
    {
        public const string XmlRoot = "GetLicenseDetailsForUserResult";
        public const string XmlMaxDevices = "MaxDevices";
        public const string XmlLicenses = "Licenses";

	public GetLicenseDetailsForUserResult ()
	{
		// Starts with an empty list so AppendToDocument can iterate Licenses on an instance built
		// in code without parsing.
		Licenses = new List<LicenseMetaData>();
	}
        
	    public int MaxDevices { get; set; }
        public List<LicenseMetaData> Licenses { get; set; }
        
        public static GetLicenseDetailsForUserResult FromXElement(XElement root)
        {
            if (root != null)
            {
                GetLicenseDetailsForUserResult result = new GetLicenseDetailsForUserResult
                {
                    MaxDevices = XmlUtils.GetIntValue(root, XmlMaxDevices),
                    Licenses = new List<LicenseMetaData>()
                };
                var licensesElement = root.Element(XmlLicenses);
                if (licensesElement != null)
                {
                    // Every direct child of Licenses is parsed as a license record, whatever its
                    // element name; a missing Licenses element leaves the list empty.
                    foreach (var licenseElement in licensesElement.Elements())
                    {
                        var license = LicenseMetaData.FromXElement(licenseElement);
                        if (license != null)
                        {
                            result.Licenses.Add(license); 
                        }
                    }
                }
                return result;
            }
            return null;
        }
        
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments) writer.WriteComment("License information for device infrastructure. The device with the same identifier will be hidden in the UI and your license will be detected.");
            writer.WriteStartElement(XmlRoot);
            if (outputDefinition.AddXmlComments) writer.WriteComment("Specifies the maximum number of devices this license can be licensed to. Set to -1 for no limit");
            XmlUtils.WriteElement(writer, XmlMaxDevices, MaxDevices);
            if (outputDefinition.AddXmlComments) writer.WriteComment("List of all licenses (also from other vendors like quatevio)");
            writer.WriteStartElement(XmlLicenses);
            foreach (var license in Licenses)
            {
                license.AppendToDocument(writer, outputDefinition);
            }
            writer.WriteEndElement();
            // The first call closes Licenses and the second closes the root, so the records end up
            // nested inside Licenses, the shape FromXElement reads back.
            writer.WriteEndElement();
        }
    }
}
