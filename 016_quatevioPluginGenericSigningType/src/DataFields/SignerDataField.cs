namespace quatevio.Plugin.GenericSigning.Types.v1.Types.DataFields
{
    using quatevio.Plugin.GenericSigning.Types.Common;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Simple signer data field used in <see cref="DataFieldsForSigner.SignerDataFields"/>
    /// </summary>
    public class SignerDataField : DefaultValueDataField
    {
        /// <summary>
        /// Is the field editable for the Signer
        /// </summary>
        public bool Editable { get; set; }

        /// <summary>
        /// Untranslated Label which is displayed to the user
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public SignerDataField()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root">XML Element</param>
        public SignerDataField(XElement root) : base(root)
        {
            // When the editable attribute is missing, the field defaults to editable (true).
            Editable = XmlUtils.GetAttributeBoolValue(root, "editable", true);
            Label = XmlUtils.GetAttributeValue(root, "label");
        }

        /// <inheritdoc />
        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("SignerDataField");
            // Both attributes are written before the base call, so all attributes come before any
            // Item children.
            XmlUtils.WriteAttribute(writer, "editable", Editable);
            writer.WriteAttributeString("label", Label);
            base.AppendToXmlWriter(writer);
            writer.WriteEndElement();
        }
    }
}
