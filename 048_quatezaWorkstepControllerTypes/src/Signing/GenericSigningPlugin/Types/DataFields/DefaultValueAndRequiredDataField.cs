/*
 * Abstract data-field layer that adds a DefaultValue attribute and a Required attribute, with
 * string.Empty and false passed as their fallbacks when reading.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.DataFields
{
    public abstract class DefaultValueAndRequiredDataField : AbstractDataField
    {
        protected DefaultValueAndRequiredDataField() { }

        protected DefaultValueAndRequiredDataField(XElement root) : base(root)
        {
            if (root == null)
            {
                return;
            }

            DefaultValue = XmlUtils.GetAttributeValue(root, "DefaultValue", string.Empty);
            Required = XmlUtils.GetAttributeBoolValue(root, "Required", false);
        }

        public string DefaultValue { get; set; }

        public bool Required { get; set; }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            // These attributes go out before the base call writes its Item children, because
            // XmlWriter rejects attributes after element content.
            writer.WriteAttributeString("DefaultValue", DefaultValue);
            XmlUtils.WriteAttribute(writer, "Required", Required);
            base.AppendToXmlWriter(writer);
        }
    }
}
