/*
 * Reads and writes the data fields a sender fills in. Custom SenderDataField children become full
 * field objects, while PredefinedSenderDataField children carry only a Type attribute, which is
 * parsed into an enum value. An internal extension method writes each enum value as its own
 * element. On writing, all custom fields come first and then all predefined ones, so input that
 * interleaves the two kinds comes out regrouped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.DataFields
{
    static class PredefinedSenderDataFieldExtension
    {
        public static void AppendToXmlWriter(this PredefinedSenderDataField predefinedField, XmlWriter writer)
        {
            writer.WriteStartElement("PredefinedSenderDataField");
            // ToLowerInvariant keeps the written name independent of the current culture.
            writer.WriteAttributeString("Type", predefinedField.ToString().ToLowerInvariant());
            writer.WriteEndElement();
        }
    }

    public class DataFieldsForSender : quatevio.Plugin.GenericSigning.Types.Common.XmlElement
    {
        public DataFieldsForSender() { }

        public DataFieldsForSender(XElement root)
        {
            if (root == null)
            {
                return;
            }

            foreach (var field in root.Elements("SenderDataField"))
            {
                SenderDataFields.Add(new SenderDataField(field));
            }

            foreach (var field in root.Elements("PredefinedSenderDataField"))
            {
                // Each value is parsed through EnumParse from the Type attribute, the same
                // attribute the extension method above writes.
                PredefinedSenderDataFields.Add(
                    quateza.WorkstepController.Types.XmlUtils.EnumParse<PredefinedSenderDataField>(XmlUtils.GetAttributeValue(field, "Type"), true));
            }
        }

        public List<SenderDataField> SenderDataFields { get; set; } = new List<SenderDataField>();

        public List<PredefinedSenderDataField> PredefinedSenderDataFields { get; set; } =
            new List<PredefinedSenderDataField>();

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("DataFieldsForSender");

            foreach (var field in SenderDataFields.Where(x => x != null))
            {
                field.AppendToXmlWriter(writer);
            }

            foreach (var field in PredefinedSenderDataFields)
            {
                field.AppendToXmlWriter(writer);
            }

            writer.WriteEndElement();
        }
    }
}
