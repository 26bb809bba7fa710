/*
 * Signer-side data field that adds an Editable flag, with true passed as its fallback, and a
 * plain-text Label attribute. It is written as a SignerDataField element.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.DataFields
{
    public partial class SignerDataField : DefaultValueAndRequiredDataField
    {
        public SignerDataField() { }

        public SignerDataField(XElement root) : base(root)
        {
            Editable = XmlUtils.GetAttributeBoolValue(root, "Editable", true);
            Label = XmlUtils.GetAttributeValue(root, "Label");
        }

        public bool Editable { get; set; }

        public string Label { get; set; }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("SignerDataField");
            // This class's own attributes are written first; the base call then adds its
            // attributes and finally the Item children.
            XmlUtils.WriteAttribute(writer, "Editable", Editable);
            writer.WriteAttributeString("Label", Label);
            base.AppendToXmlWriter(writer);
            writer.WriteEndElement();
        }
    }
}
