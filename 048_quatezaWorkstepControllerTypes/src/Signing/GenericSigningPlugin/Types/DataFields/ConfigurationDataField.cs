/*
 * A configuration data field that adds an optional translated label, read from and written as a
 * Label child inside a ConfigurationDataField element.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.DataFields
{
    public class ConfigurationDataField : AbstractDataField
    {
        public ConfigurationDataField() { }

        public ConfigurationDataField(XElement root) : base(root)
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
            writer.WriteStartElement("ConfigurationDataField");
            // The base attributes must come before the Label child, since XmlWriter accepts
            // attributes only before element content.
            base.AppendToXmlWriter(writer);
            TranslatedLabel?.AppendToXmlWriter(writer);
            writer.WriteEndElement();
        }
    }
}
