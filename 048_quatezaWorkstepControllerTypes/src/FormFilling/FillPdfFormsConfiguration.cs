/*
 * Holds a flat list of form fill instructions under a fillPdfFormsConfiguration element. Parsing
 * reuses PdfFormsGroupFill.ParseFormElements, so the same child names are recognised as inside a
 * pdfFormsGroup and unrecognised children are dropped. Writing emits each fill in list order.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.FormFilling
{
    public class FillPdfFormsConfiguration : ConfigElementRoot
    {
        private List<PdfFormFill> formsElements;

        public FillPdfFormsConfiguration() : base()
        {
            FormsElements = new List<PdfFormFill>();
        }

        public FillPdfFormsConfiguration(XElement root)
            : base(root)
        {
            if (root != null)
            {
                ReadInnerElements(root);
            }
        }

        public List<PdfFormFill> FormsElements
        {
            get => formsElements;
            set => formsElements = value;
        }

        protected void ReadInnerElements(XElement root)
        {
            if (root != null)
            {
                // The parsed list replaces any earlier one. The XElement constructor creates no
                // list of its own, so with a null root FormsElements stays null, which
                // AppendInnerElments tolerates.
                FormsElements = PdfFormsGroupFill.ParseFormElements(root);
            }
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement("fillPdfFormsConfiguration");
            AppendInnerElments(writer, outputDefinition);
            writer.WriteEndElement();
        }

        protected void AppendInnerElments(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (FormsElements != null)
            {
                foreach (PdfFormFill pFormFill in FormsElements)
                {
                    pFormFill.AppendToDocument(writer, outputDefinition);
                }
            }
        }
    }
}
