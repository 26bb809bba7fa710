namespace quatevio.Plugin.GenericSigning.Types.v1.Types
{
    using quatevio.Plugin.GenericSigning.Types.Common;
    using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;
    using quatevio.Plugin.GenericSigning.Types.v1.Types.DataFields;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Specific Data Fields for the Sender provided by <see cref="IGenericSigningPlugin.GetDataFieldsForSenderAsync"/>
    /// </summary>
    public class DataFieldsForSender : XmlElement
    {
        /// <summary>
        /// Data Fields for the Sender which can contain additional Data for the SignRequest that can be set by the Sender
        /// </summary>
        public List<SenderDataField> SenderDataFields { get; set; } = new();

        /// <summary>
        /// PredefinedSenderDataField, which the Sender will see in his Sealing process (e.g. because the Data they contain will be available at another place in the Sealing Process)
        /// </summary>
        public List<PredefinedSenderDataField> PredefinedSenderDataFields { get; set; } = new();

        /// <summary>
        /// Constructor
        /// </summary>
        public DataFieldsForSender()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root">XML Element</param>
        public DataFieldsForSender(XElement root)
        {
            // A null root keeps both lists empty.
            if (root == null)
            {
                return;
            }

            foreach (var field in root.Elements("SenderDataField"))
            {
                SenderDataFields.Add(new SenderDataField(field));
            }

            // The type attribute is parsed case-insensitively because the writer emits lowercase
            // names. For example, "recipientemail" reads back as RecipientEmail.
            foreach (var field in root.Elements("PredefinedSenderDataField"))
            {
                PredefinedSenderDataFields.Add(XmlUtils.EnumParse<PredefinedSenderDataField>(XmlUtils.GetAttributeValue(field, "type"), true));
            }
        }

        /// <inheritdoc />
        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("DataFieldsForSender");

            // All sender fields are written before all predefined fields, so the original
            // interleaving of the two kinds is not kept.
            foreach (var dataField in SenderDataFields)
            {
                dataField?.AppendToXmlWriter(writer);
            }

            foreach (PredefinedSenderDataField predefinedField in PredefinedSenderDataFields)
            {
                // The enum is a value type, so no null check is needed here as it is for the field
                // objects.
                predefinedField.AppendToXmlWriter(writer);
            }

            writer.WriteEndElement();
        }
    }
}
