/*
 * Adds defaultValue and required attributes to the base data field. A missing defaultValue
 * attribute reads as an empty string, and a missing required attribute reads as false.
 */
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields
{
    
    public abstract class DefaultValueAndRequiredDataField : AbstractDataField
    {
        public string DefaultValue { get; set; }
        public bool Required { get; set; }

        protected DefaultValueAndRequiredDataField()
        {
        }

        protected DefaultValueAndRequiredDataField(XElement root) : base(root)
        {
            if (root == null)
            {
                return;
            }
            DefaultValue = XmlUtils.GetAttributeValue(root, "defaultValue", "");
            Required = XmlUtils.GetAttributeBoolValue(root, "required", false);
        }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteAttributeString("defaultValue", DefaultValue);
            XmlUtils.WriteAttribute(writer, "required", Required);
            // Called last because the base ends by writing Item child elements, and XmlWriter
            // rejects attributes written after child content.
            base.AppendToXmlWriter(writer);
        }
    }
}
