/*
 * Sender-side data field with a default value, a required flag and an optional translated label.
 * It is written as a SenderDataField element whose Label child holds one element per language.
 */
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.DataFields
{
    public class SenderDataField : DefaultValueAndRequiredDataField
    {
        public SenderDataField() { }

        public SenderDataField(XElement root) : base(root)
        {
            var labelElement = root.Element("Label");

            if (labelElement != null)
            {
                TranslatedLabel = new TranslatedLabel(labelElement);
            }
        }

        public TranslatedLabel TranslatedLabel { get; set; }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("SenderDataField");
            // Calling the base before writing the label keeps all attributes ahead of the Label
            // child element.
            base.AppendToXmlWriter(writer);
            TranslatedLabel?.AppendToXmlWriter(writer);
            writer.WriteEndElement();
        }
    }
}
