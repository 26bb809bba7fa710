/*
 * Signer-side field that adds editable and label attributes, written inside a SignerDataField
 * element.
 */
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields
{
    
    public class SignerDataField : DefaultValueAndRequiredDataField
    {
        public bool Editable { get; set; }
        public string Label { get; set; }

        public SignerDataField()
        {
        }

        public SignerDataField(XElement root) : base(root)
        {
            // A missing editable attribute reads as true, unlike required, which reads as false.
            Editable = XmlUtils.GetAttributeBoolValue(root, "editable", true);
            Label = XmlUtils.GetAttributeValue(root, "label");
        }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("SignerDataField");

            // These attributes must come before the base call, since the base ends by writing Item
            // children and no attribute may follow them.
            XmlUtils.WriteAttribute(writer, "editable", Editable);
            writer.WriteAttributeString("label", Label);

            base.AppendToXmlWriter(writer);
            writer.WriteEndElement(); // SignerDataField
        }
    }
}
