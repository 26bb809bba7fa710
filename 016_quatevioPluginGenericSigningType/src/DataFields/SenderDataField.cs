namespace quatevio.Plugin.GenericSigning.Types.v1.Types.DataFields
{
    using quatevio.Plugin.GenericSigning.Types.Common;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Simple sender data field used in <see cref="DataFieldsForSender.SenderDataFields"/>
    /// </summary>
    public class SenderDataField : DefaultValueDataField
    {
        /// <summary>
        /// Is the field mandatory or optional
        /// </summary>
        public bool Required { get; set; }

        /// <summary>
        /// Translated Labels
        /// </summary>
        public TranslatedLabel TranslatedLabel { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public SenderDataField()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root">XML Element</param>
        public SenderDataField(XElement root) : base(root)
        {
            // A null root is not supported here, because the label lookup below dereferences it.
            Required = XmlUtils.GetAttributeBoolValue(root, "required");

            var labelNode = root.Element("TranslatedLabel");

            if (labelNode != null)
            {
                TranslatedLabel = new TranslatedLabel(labelNode);
            }
        }

        /// <inheritdoc />
        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("SenderDataField");
            // Required is written before the base attributes so that every attribute precedes the
            // Item and TranslatedLabel children.
            XmlUtils.WriteAttribute(writer, "required", Required);
            base.AppendToXmlWriter(writer);
            TranslatedLabel?.AppendToXmlWriter(writer);
            writer.WriteEndElement();
        }
    }
}
