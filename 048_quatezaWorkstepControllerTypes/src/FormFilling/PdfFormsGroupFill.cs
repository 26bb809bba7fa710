/*
 * Groups fill instructions under an id and converts them from and to a pdfFormsGroup XML element.
 * ParseFormElements is the shared list parser, also used by FillPdfFormsConfiguration; it maps
 * each direct child's element name to the matching fill type's FromXElement. AppendToDocument
 * writes the id attribute, then lets each fill write itself in list order.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.FormFilling
{
    public class PdfFormsGroupFill : ConfigElement
    {
        /// <summary>
        /// Used as the start tag here, and by FillFormsGroupConfiguration to find the group child.
        /// </summary>
        public const string XmlRoot = "pdfFormsGroup";

        private string id;

        private List<PdfFormFill> formsElements;

        public PdfFormsGroupFill()
        {
            FormsElements = new List<PdfFormFill>();
        }

        public string Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public List<PdfFormFill> FormsElements
        {
            get
            {
                return this.formsElements;
            }
            set
            {
                this.formsElements = value;
            }
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("pdfFormsGroup is used to address a group of Form Fields");
                writer.WriteComment("The scope of this group can be defined either by the text before extraction or by the pages of the worksteps documents.");
            }

            if (outputDefinition.AddXmlComments)
            {
                // All comments are written before the start tag, so they come before pdfFormsGroup
                // in the output.
                writer.WriteComment("Assign an ID to identify the group of pdfFormsElement in textExtractionConfiguration and sealingConfiguration");
            }
            writer.WriteStartElement(XmlRoot);
            writer.WriteAttributeString(XmlAttributes.Id, Id);
            if (FormsElements != null)
            {
                foreach (PdfFormFill pdfForm in FormsElements)
                {
                    pdfForm.AppendToDocument(writer, outputDefinition);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns null for a null element, which is what FillFormsGroupConfiguration passes when
        /// no pdfFormsGroup child exists.
        /// </summary>
        public static PdfFormsGroupFill FromXElement(XElement root)
        {
            if (root != null)
            {
                // The object initializer replaces the list the constructor created with the parsed
                // one.
                return new PdfFormsGroupFill
                {
                    FormsElements = ParseFormElements(root),
                    Id = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttributes.Id),
                };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Expects a non-null root; FromXElement and FillPdfFormsConfiguration both check for null
        /// before calling. The result follows the document order of the children.
        /// </summary>
        public static List<PdfFormFill> ParseFormElements(XElement root)
        {
            List<PdfFormFill> result = new List<PdfFormFill>();
            // Only direct children are visited, and they are matched by local name, so the
            // element's namespace does not affect which case is chosen.
            foreach (XElement pdfFormsElementDef in root.Elements())
            {
                if (pdfFormsElementDef != null)
                {
                    PdfFormFill pFormFill = null;

                    // Children whose names match no case fall through and are dropped without an
                    // error. For example, three children where one name is unrecognised yield two
                    // fills.
                    switch (pdfFormsElementDef.Name.LocalName)
                    {
                        case PdfFormFillTypes.input_type_text:
                            pFormFill = TextBoxFill.FromXElement(pdfFormsElementDef);
                            break;

                        case PdfFormFillTypes.input_type_listBox:
                            pFormFill = ListBoxFill.FromXElement(pdfFormsElementDef);
                            break;

                        case PdfFormFillTypes.input_type_radioButtonGroup:
                            pFormFill = RadioButtonGroupFill.FromXElement(pdfFormsElementDef);
                            break;

                        case PdfFormFillTypes.input_type_checkbox:
                            pFormFill = CheckBoxFill.FromXElement(pdfFormsElementDef);
                            break;

                        case PdfFormFillTypes.input_type_comboBox:
                            pFormFill = ComboBoxFill.FromXElement(pdfFormsElementDef);
                            break;
                    }

                    // Skips children that matched no case, and any null a FromXElement call
                    // returns.
                    if (pFormFill != null)
                    {
                        result.Add(pFormFill);
                    }
                }
            }
            return result;
        }
    }
}
