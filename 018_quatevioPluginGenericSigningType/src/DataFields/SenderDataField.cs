/*
 * Sender-side field that combines default value, required flag, key, type and Items with an
 * optional TranslatedLabel child inside a SenderDataField element.
 */
using System.Xml;
using System.Xml.Linq;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields
{
    
    public class SenderDataField : DefaultValueAndRequiredDataField
    {
        public TranslatedLabel TranslatedLabel { get; set; }

        public SenderDataField()
        {
        }

        public SenderDataField(XElement root) : base(root)
        {
            // Runs after the base constructor; only a direct TranslatedLabel child is read, and
            // the property stays null otherwise.
            XElement node = root.Element("TranslatedLabel");
            if (node != null)
            {
                TranslatedLabel = new TranslatedLabel(node);
            }
        }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("SenderDataField");
            base.AppendToXmlWriter(writer);
            TranslatedLabel?.AppendToXmlWriter(writer);
            writer.WriteEndElement();
        }
    }
}
