/*
 * Carries the GUI licensing state: a licensed flag, a demo flag and an optional XML fragment for
 * the unlicensed case. FromXElement reads these from children named IsLicensed, IsDemoLicense and
 * UnlicensedInformation. AppendToDocument writes them under a LicenseInformation element and skips
 * the fragment when it is null. LicenseInformationForDeviceDriver uses the same root name and adds
 * an access token.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class LicenseInformation : ConfigElement
    {

        public const string XmlRoot = "LicenseInformation";

	public LicenseInformation()
	{
	}

		public bool IsLicensed { get; set; }
		public bool IsDemoLicense { get; set; }
        public XElement UnlicensedInformation { get; set; }

        public static LicenseInformation FromXElement(XElement root)
        {
        if (root != null)
        {
            LicenseInformation result = new LicenseInformation
                {
                    IsLicensed = XmlUtils.GetBoolValue(root, "IsLicensed"),
                    IsDemoLicense = XmlUtils.GetBoolValue(root, "IsDemoLicense"),
                    UnlicensedInformation = XmlUtils.GetChildNode(root.Element("UnlicensedInformation")),
                };
            return result;
        }
            return null;
        }

        /// <summary>
        /// Converts this object into an xml writer.
        /// </summary>
        /// <param name="writer">The xml writer this object is written to.</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments) writer.WriteComment("License information for GUI");
            // The literal matches XmlRoot; keep the two in step if the root name changes.
            writer.WriteStartElement("LicenseInformation");
            if (outputDefinition.AddXmlComments) writer.WriteComment("referencing if the product has been licensed");
            XmlUtils.WriteElement(writer, "IsLicensed", IsLicensed);
            if (outputDefinition.AddXmlComments) writer.WriteComment("referencing if the product has been licensed.  if this elemnet is missing it should be treated as if the value was false" );
            XmlUtils.WriteElement(writer, "IsDemoLicense", IsDemoLicense);
            // Without a fragment, no UnlicensedInformation element is written at all.
            if (UnlicensedInformation != null)
            {
                WriteElement(writer, outputDefinition.AddXmlComments, "UnlicensedInformation", UnlicensedInformation, "this element contains links to buy a server license somewhere (amazon...) allowing everyone to buy it if GUI is locked");
            }
            writer.WriteEndElement();
        }
    }
}
