/*
 * Carries the licensing state reported to a device driver: the licensed and demo flags, an
 * optional XML fragment for the unlicensed case, and an access token string. FromXElement reads
 * each value from the child element of the same name. AppendToDocument writes them under the same
 * LicenseInformation root that LicenseInformation uses. Because both types read children by name,
 * LicenseInformation can parse this output and simply drops AccessToken.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class LicenseInformationForDeviceDriver : ConfigElement
    {
        #region License Information

        /// <summary>
        /// This is the same root name as LicenseInformation.XmlRoot, so the two types' outputs
        /// cannot be told apart by element name.
        /// </summary>
        public const string XmlRoot = "LicenseInformation";

        #endregion

        #region Constructors

        public LicenseInformationForDeviceDriver()
        {
        }

        #endregion

        #region Properties

        public bool IsLicensed { get; set; }
        public bool IsDemoLicense { get; set; }
        public XElement UnlicensedInformation { get; set; }
        public string AccessToken { get; set; }

        #endregion

        #region Factory Method

        /// <summary>
        ///     Creates the license information. Returns null if root is null.
        /// </summary>
        /// <param name="root">The root - XML definition.</param>
        /// <returns>The parsed result - <code>null</code> on invalid input</returns>
        public static LicenseInformationForDeviceDriver FromXElement(XElement root)
        {
            // A null root yields null rather than an object with default flags.
            if (root != null)
            {
                LicenseInformationForDeviceDriver result = new LicenseInformationForDeviceDriver
                {
                    IsLicensed = XmlUtils.GetBoolValue(root, "IsLicensed"),
                    IsDemoLicense = XmlUtils.GetBoolValue(root, "IsDemoLicense"),
                    UnlicensedInformation = XmlUtils.GetChildNode(root.Element("UnlicensedInformation")),
                    AccessToken = XmlUtils.GetValue(root, "AccessToken")
                };
                return result;
            }
            return null;
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Converts this object into an xml writer.
        /// </summary>
        /// <param name="writer">The xml writer this object is written to.</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments) writer.WriteComment("License information for GUI");
            writer.WriteStartElement(XmlRoot);
            if (outputDefinition.AddXmlComments) writer.WriteComment("referencing if the product has been licensed");
            XmlUtils.WriteElement(writer, "IsLicensed", IsLicensed);
            if (outputDefinition.AddXmlComments) writer.WriteComment("AccessToken that can be used in links to wechat link.quateza.com to gain XMLrights");
            // AccessToken is written between IsLicensed and IsDemoLicense without a null check;
            // both readers look children up by name, so parsing does not depend on this order.
            XmlUtils.WriteElement(writer, "AccessToken", AccessToken);
            if (outputDefinition.AddXmlComments) writer.WriteComment("referencing if the product has been licensed.  if this elemnet is missing it should be treated as if the value was false");
            XmlUtils.WriteElement(writer, "IsDemoLicense", IsDemoLicense);
            // A null fragment leaves the UnlicensedInformation element out entirely.
            if (UnlicensedInformation != null)
            {
                WriteElement(writer, outputDefinition.AddXmlComments, "UnlicensedInformation", UnlicensedInformation, "this element contains links to buy a server license somewhere (amazon...) allowing everyone to buy it if GUI is locked");
            }
            writer.WriteEndElement();
        }

        #endregion
    }
}
