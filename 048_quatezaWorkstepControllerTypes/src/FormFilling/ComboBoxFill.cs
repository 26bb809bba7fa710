/*
 * Represents a combo box fill instruction: the id, generatedId and docRefNumber attributes handled
 * by PdfFormFill, plus one value element. FromXElement lets the base constructor read the
 * attributes, then reads the value. AppendToDocument writes the base attributes right after
 * opening the element and before the value child.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.FormFilling
{
    public partial class ComboBoxFill : PdfFormFill
    {
        public const string XmlRoot = "comboBox";

        public ComboBoxFill() : base()
        {
        }

        public ComboBoxFill(XElement root) : base(root)
        {
        }

        private string value;

        public string Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Combo-Box Field to be filled with the specified value");
            }
            // The explanatory comments on id usage go before the start tag, after the combo-box
            // comment.
            AppendComment(writer, outputDefinition.AddXmlComments);
            writer.WriteStartElement(PdfFormFillTypes.input_type_comboBox);
            // The base call writes only attributes, so it must run while the start tag is open and
            // before any child element.
            base.AppendToDocument(writer, outputDefinition);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The value to be set at the specified Element");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlElements.Value, Value);

            writer.WriteEndElement();
        }

        public static ComboBoxFill FromXElement(XElement root)
        {
            if (root != null)
            {
                ComboBoxFill comboBoxFill = new ComboBoxFill(root);
                // SyncPdfFormProperties later treats this value as an item key when it fills a
                // matching combo box.
                comboBoxFill.Value = WorkstepConfigurationParser.GetValue(root, XmlElements.Value);

                return comboBoxFill;
            }
            else
            {
                return null;
            }
        }
    }
}
