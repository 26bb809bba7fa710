/*
 * Describes one license record: product name and version strings, a max release date, a client
 * identifier, three date fields, an active flag and an IP address string. FromXElement reads each
 * value from the child element of the same name. AppendToDocument writes all nine under a
 * LicenseMetaData element in declaration order. GetLicenseDetailsForUserResult parses and writes
 * its Licenses list through these two methods.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class LicenseMetaData : ConfigElement
    {
        #region License Information

        public const string XmlRoot = "LicenseMetaData";

        #endregion

        #region Constructors

        public LicenseMetaData()
        {
        }

        #endregion

        #region Properties

        public string ProductString { get; set; }
        public string ProductVersionString { get; set; }
        /// <summary>
        /// The date properties are plain strings, taken from and written to the XML without
        /// parsing, so any format passes through unchanged and nothing here compares or validates
        /// them.
        /// </summary>
        public string ProductMaxReleaseDate { get; set; }
        public string ClientIdentifier { get; set; }
        public string CreatedDate { get; set; }
        public string LastUsedDate { get; set; }
        public string ChangedDate { get; set; }
        /// <summary>
        /// Active is the only non-string value; it is read with XmlUtils.GetBoolValue and written
        /// as a boolean element.
        /// </summary>
        public bool Active { get; set; }
        public string IpAddress { get; set; }

        #endregion

        #region Factory Method

        /// <summary>
        /// The root element's name is not checked, so any element, such as any child of a user
        /// result's Licenses list, becomes a record; only a null root returns null.
        /// </summary>
        public static LicenseMetaData FromXElement(XElement root)
        {
        if (root != null)
        {
            LicenseMetaData result = new LicenseMetaData
                {
                    ProductString = XmlUtils.GetValue(root, "ProductString"),
                    ProductVersionString = XmlUtils.GetValue(root, "ProductVersionString"),
                    ProductMaxReleaseDate = XmlUtils.GetValue(root, "ProductMaxReleaseDate"),
                    ClientIdentifier = XmlUtils.GetValue(root, "ClientIdentifier"),
                    CreatedDate = XmlUtils.GetValue(root, "CreatedDate"),
                    LastUsedDate = XmlUtils.GetValue(root, "LastUsedDate"),
                    ChangedDate = XmlUtils.GetValue(root, "ChangedDate"),
                    Active = XmlUtils.GetBoolValue(root, "Active"),
                    IpAddress = XmlUtils.GetValue(root, "IpAddress"),
                };
            return result;
        }
            return null;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Converts this object into an xml writer.
        /// </summary>
        /// <param name="writer">The xml writer this object is written to.</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments) writer.WriteComment("meta information about a license");
            // The literal matches XmlRoot; the two must stay in step for the output to carry the
            // declared root name.
            writer.WriteStartElement("LicenseMetaData");
            if (outputDefinition.AddXmlComments) writer.WriteComment("identifies the brand (quateza) and maybe also the product name + variant as a string");
                // Each value is passed to WriteElement without a null check, in the same order in
                // which the properties are declared.
                XmlUtils.WriteElement(writer, "ProductString", ProductString);
            if (outputDefinition.AddXmlComments) writer.WriteComment("the version string of the product");
                XmlUtils.WriteElement(writer, "ProductVersionString", ProductVersionString);
            if (outputDefinition.AddXmlComments) writer.WriteComment("maybe the date when the product version was released. licenses that were bought later that this date might automatically be blocked");
                XmlUtils.WriteElement(writer, "ProductMaxReleaseDate", ProductMaxReleaseDate);
            if (outputDefinition.AddXmlComments) writer.WriteComment("optional: machine identifer. Allows multiple machines to work with a license");
                XmlUtils.WriteElement(writer, "ClientIdentifier", ClientIdentifier);
            if (outputDefinition.AddXmlComments) writer.WriteComment("the creation date. maybe a dat string");
                XmlUtils.WriteElement(writer, "CreatedDate", CreatedDate);
            if (outputDefinition.AddXmlComments) writer.WriteComment("the date when the license was last used. maybe formatted as a date string");
                XmlUtils.WriteElement(writer, "LastUsedDate", LastUsedDate);
            if (outputDefinition.AddXmlComments) writer.WriteComment("the date of a license change. maybe formatted as a date string");
                XmlUtils.WriteElement(writer, "ChangedDate", ChangedDate);
            if (outputDefinition.AddXmlComments) writer.WriteComment("encodes if the license is active or not");
                // The reader pairs each element name with the same property, so renaming one side
                // alone breaks round-tripping.
                XmlUtils.WriteElement(writer, "Active", Active);
            if (outputDefinition.AddXmlComments) writer.WriteComment("an additional string used for tracking usage of licenses");
                XmlUtils.WriteElement(writer, "IpAddress", IpAddress);
            // Closes the LicenseMetaData element; GetLicenseDetailsForUserResult writes the
            // enclosing Licenses element around it.
            writer.WriteEndElement();
        }


        #endregion
    }
}
