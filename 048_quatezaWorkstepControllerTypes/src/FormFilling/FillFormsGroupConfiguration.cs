/*
 * Wraps one PdfFormsGroupFill in a fillFormsGroupConfiguration element together with an
 * ignoreException flag. Parsing reads the flag attribute, then builds the group from the first
 * pdfFormsGroup child. Writing emits the flag attribute and then hands over to the group's
 * AppendToDocument.
 */
using System.Xml;

namespace quateza.WorkstepController.Types.FormFilling
{
    using System.Xml.Linq;

    public class FillFormsGroupConfiguration : ConfigElementRoot
    {
        private PdfFormsGroupFill pdfFormsGroupFill;
        private bool ignoreException;

        public FillFormsGroupConfiguration() : base()
        {
            PdfFormsGroupFill = new PdfFormsGroupFill();
        }

        public FillFormsGroupConfiguration(XElement root)
            : base(root)
        {
            if (root != null)
            {
                ReadInnerElements(root);
            }
        }

        public PdfFormsGroupFill PdfFormsGroupFill
        {
            get => pdfFormsGroupFill;
            set => pdfFormsGroupFill = value;
        }

        public bool IgnoreException
        {
            get => ignoreException;
            set => ignoreException = value;
        }

        protected void ReadInnerElements(XElement root)
        {
            if (root != null)
            {
                IgnoreException = XmlUtils.GetAttributeBoolValue(root, XmlAttributes.IgnoreException);
                // root.Element returns the first matching child or null. With no pdfFormsGroup
                // child, FromXElement returns null and this property ends up null, unlike after
                // the parameterless constructor, which creates an empty group.
                this.PdfFormsGroupFill =
                    PdfFormsGroupFill.FromXElement(root.Element(PdfFormsGroupFill.XmlRoot));
            }
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Fill PDF Forms Elements identified by the PDF Forms Elements IDs and Form Element GUIDs");
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Define the Form Elements to be colorized");
            }

            writer.WriteStartElement("fillFormsGroupConfiguration");
            // The flag is always written out explicitly as "true" or "false", and before the
            // group, since attributes must precede child content.
            writer.WriteAttributeString(XmlAttributes.IgnoreException, IgnoreException ? "true" : "false");
            AppendInnerElements(writer, outputDefinition);
            writer.WriteEndElement();  // fillFormsGroupConfiguration
        }

        protected void AppendInnerElements(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // A null group, as after parsing XML without pdfFormsGroup, leaves an element that
            // carries only the attribute.
            this.PdfFormsGroupFill?.AppendToDocument(writer, outputDefinition);
        }
    }
}
