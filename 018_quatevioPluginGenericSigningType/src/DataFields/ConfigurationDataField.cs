/*
 * Configuration data field made of the base key, type and Item data plus an optional
 * TranslatedLabel child, read from and written to a ConfigurationDataField element.
 */
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields
{
    
    public class ConfigurationDataField : AbstractDataField
    {
        public TranslatedLabel TranslatedLabel { get; set; }

        public ConfigurationDataField()
        {
        }

        public ConfigurationDataField(XElement root) : base(root)
        {
            XElement node = root.Element("TranslatedLabel");
            if (node != null)
            {
                TranslatedLabel = new TranslatedLabel(node);
            }
        }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("ConfigurationDataField");
            base.AppendToXmlWriter(writer);
            // Written after the base attributes and Item children, and skipped when no
            // TranslatedLabel child was read or set.
            TranslatedLabel?.AppendToXmlWriter(writer);
            writer.WriteEndElement(); // ConfigurationDataField
        }
    }
}
