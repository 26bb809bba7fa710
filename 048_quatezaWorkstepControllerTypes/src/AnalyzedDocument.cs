/*
 * Holds the analysis results for one document and converts them to and from XML: page sizes,
 * signature fields, attachments, form elements, typewriter annotations and freehand annotations.
 * AppendToDocument writes one AnalyzedDocument element and hands each signature field, attachment,
 * form element and annotation to that item's own AppendToDocument. FromXElement reads the same
 * layout back and hands each child element to the matching type's FromXElement. The reader finds
 * each section by element name, so the order of sections in the input does not matter. A section
 * whose wrapper element is missing leaves its list property null.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Annotations;
using quateza.WorkstepController.Types.FormFilling;

namespace quateza.WorkstepController.Types
{
    public partial class AnalyzedDocument : ConfigElement
    {
        #region Constants

        /// <summary>
        /// Element name of the root node; AppendToDocument writes the same literal as its start
        /// element.
        /// </summary>
        public const string XmlRoot = "AnalyzedDocument";

        #endregion

        #region Fields

        private int docRefNumber;
        private int numberOfPages;
        /// <summary>
        /// Written only as an attribute of the formsElements wrapper, which is emitted only when
        /// there is at least one form element, so with no form elements the flag does not survive a
        /// write and read cycle and reads back as false.
        /// </summary>
        private bool isFormFillingAllowed;
        /// <summary>
        /// List index i describes page i + 1; each entry holds width and height in millimetres, as
        /// the emitted XML comments state.
        /// </summary>
        private List<SizeF> pageSizes;
        /// <summary>
        /// This list and those below are null when their section was absent from the input, and an
        /// empty or null list produces no section on output.
        /// </summary>
        private List<Attachment> attachments;
        private List<Sig> signatureFields;
        private List<FormsElement> formsElements;
        private List<TypewriterAnnotationInformation> typewriterAnnotations;
        private List<AnnotationInformation> freehandAnnotations;

        #endregion

        #region Implementation

        public int DocRefNumber
        {
            get { return this.docRefNumber; }
            set { this.docRefNumber = value; }
        }

        public int NumberOfPages
        {
            get { return this.numberOfPages; }
            set { this.numberOfPages = value; }
        }

        public bool IsFormFillingAllowed
        {
            get { return this.isFormFillingAllowed; }
            set { this.isFormFillingAllowed = value; }
        }

        public List<SizeF> PageSizes
        {
            get { return this.pageSizes; }
            set { this.pageSizes = value; }
        }

        public List<Attachment> Attachments
        {
            get { return this.attachments; }
            set { this.attachments = value; }
        }

        public List<Sig> SignatureFields
        {
            get { return this.signatureFields; }
            set { this.signatureFields = value; }
        }

        public List<FormsElement> FormsElements
        {
            get { return this.formsElements; }
            set { this.formsElements = value; }
        }

        public List<TypewriterAnnotationInformation> TypewriterAnnotations
        {
            get { return this.typewriterAnnotations; }
            set { this.typewriterAnnotations = value; }
        }

        public List<AnnotationInformation> FreehandAnnotations
        {
            get { return this.freehandAnnotations; }
            set { this.freehandAnnotations = value; }
        }

        /// <summary>
        /// Writes the root element, then docRefNumber and numberOfPages as attributes, then
        /// pageSizes, then the optional sections in a fixed order. The explanatory XML comments
        /// appear only when AddXmlComments is set.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("AnalyzedDocument is only added if the analyzer is started.");
                writer.WriteComment("It contains additional information that is inserted by the firststep.");
                writer.WriteComment("It can be used by before/after/stampsecstep.");
                writer.WriteComment("All coordinates here are referencing the coordinate system that applies to the respective document/size.");
            }

            writer.WriteStartElement("AnalyzedDocument");
            writer.WriteAttributeString("docRefNumber", XmlConvert.ToString(this.DocRefNumber));
            writer.WriteAttributeString("numberOfPages", XmlConvert.ToString(this.NumberOfPages));

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("sizes of pages in the document");
            }

            // The pageSizes wrapper is written in every case, even for an empty list, unlike the
            // sections after it.
            writer.WriteStartElement("pageSizes");
            for (int i = 0; i < this.PageSizes.Count; ++i)
            {
                // These comments are repeated before every pageSize element, not written once for
                // the whole list.
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("the number of page - starting at one for the first/topmost page");
                    writer.WriteComment("the heigth of the page in millimetres");
                    writer.WriteComment("the width of the page in millimetres");
                    writer.WriteComment("defines a page size - number is zero-based, total distance of top of page size 0 and top of page size 1 is the height of page size 0!");
                }

                SizeF item = this.PageSizes[i];
                writer.WriteStartElement("pageSize");
                writer.WriteAttributeString("heightMillimeters", XmlConvert.ToString(item.Height));
                writer.WriteAttributeString("widthMillimeters", XmlConvert.ToString(item.Width));
                // Converts the zero-based list index to a one-based page number: index 0 is
                // written as pageNumber 1. FromXElement subtracts 1 again to find the slot.
                writer.WriteAttributeString("pageNumber", XmlConvert.ToString(i + 1));
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            // The signatureFields wrapper is written only when there is at least one entry, so
            // null and empty lists give the same output.
            if (this.SignatureFields != null && this.SignatureFields.Any())
            {
                writer.WriteStartElement("signatureFields");
                foreach (Sig signatureField in this.SignatureFields)
                {
                    signatureField.AppendToDocument(writer, outputDefinition);
                }

                writer.WriteEndElement();
            }

            if (this.Attachments != null && this.Attachments.Any())
            {
                writer.WriteStartElement("attachments");
                foreach (Attachment item in this.Attachments)
                {
                    item.AppendToDocument(writer, outputDefinition);
                }

                writer.WriteEndElement();
            }

            if (this.FormsElements != null && this.FormsElements.Any())
            {
                // This comment is written whatever the AddXmlComments setting.
                writer.WriteComment("INFO: *all sizes are expressed in millimeter.");
                writer.WriteStartElement("formsElements");
                writer.WriteAttributeString("isFormFillingAllowed", XmlConvert.ToString(this.IsFormFillingAllowed));
                foreach (FormsElement item in this.FormsElements)
                {
                    item.AppendToDocument(writer, outputDefinition);
                }

                writer.WriteEndElement();
            }

            if (this.TypewriterAnnotations != null && this.TypewriterAnnotations.Any())
            {
                writer.WriteStartElement("typewriterAnnotations");
                foreach (TypewriterAnnotationInformation typewriterAnnotationInformation in this.TypewriterAnnotations)
                {
                    typewriterAnnotationInformation.AppendToDocument(writer, outputDefinition);
                }

                writer.WriteEndElement();
            }

            if (this.FreehandAnnotations != null && this.FreehandAnnotations.Any())
            {
                writer.WriteStartElement("freehandAnnotations");
                foreach (AnnotationInformation annotationInformation in this.FreehandAnnotations)
                {
                    annotationInformation.AppendToDocument(writer, outputDefinition);
                }

                writer.WriteEndElement();
            }

            // Closes the AnalyzedDocument element opened at the start of the method.
            writer.WriteEndElement();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns null for a null root. Otherwise it builds a new instance from the root's
        /// attributes and child sections and returns it.
        /// </summary>
        public static AnalyzedDocument FromXElement(XElement root)
        {
            if (root != null)
            {
                var analyzedDocument = new AnalyzedDocument();
                analyzedDocument.DocRefNumber = XmlUtils.GetAttributeIntValue(root, "docRefNumber");
                analyzedDocument.NumberOfPages = XmlUtils.GetAttributeIntValue(root, "numberOfPages");

                var pageSizes = root.Element("pageSizes");
                if (pageSizes != null)
                {
                    // The array is sized to the number of pageSize nodes, and each node is stored
                    // by its pageNumber attribute rather than by its position. For example, nodes
                    // with pageNumber 3, 1 and 2 fill indices 2, 0 and 1.
                    var pageSizeNodes = pageSizes.Elements("pageSize").ToArray();
                    var pageSizeArray = new SizeF[pageSizeNodes.Length];

                    foreach (var pageSizeNode in pageSizeNodes)
                    {
                        var width = XmlUtils.GetAttributeFloatValue(pageSizeNode, "widthMillimeters");
                        var height = XmlUtils.GetAttributeFloatValue(pageSizeNode, "heightMillimeters");

                        var index = XmlUtils.GetAttributeIntValue(pageSizeNode, "pageNumber") - 1;

                        // A pageNumber outside 1 to node count raises IndexOutOfRangeException. If
                        // two nodes share a number, the later one overwrites the earlier, and the
                        // unused slot keeps a default SizeF of zero width and height.
                        pageSizeArray[index] = new SizeF(width, height);
                    }

                    analyzedDocument.PageSizes = pageSizeArray.ToList();
                }

                var signatureFields = root.Element("signatureFields");
                if (signatureFields != null)
                {
                    analyzedDocument.SignatureFields = new List<Sig>();

                    foreach (var element in signatureFields.Elements("signatureField").Where(e => e != null))
                    {
                        // Unlike the other sections, results go into the list without a null
                        // check.
                        analyzedDocument.SignatureFields.Add(Sig.FromXElement(element, false));
                    }
                }

                var attachments = root.Element("attachments");
                if (attachments != null)
                {
                    analyzedDocument.Attachments = new List<Attachment>();

                    foreach (var element in attachments.Elements("attachment").Where(e => e != null))
                    {
                        Attachment attachment = Attachment.FromXElement(element);
                        // A null result from Attachment.FromXElement is dropped instead of being
                        // stored.
                        if (attachment != null)
                        {
                            analyzedDocument.Attachments.Add(attachment);
                        }
                    }
                }

                var typewriterAnnotations = root.Element("typewriterAnnotations");
                if (typewriterAnnotations != null)
                {
                    analyzedDocument.TypewriterAnnotations = new List<TypewriterAnnotationInformation>();

                    // Matches the element name TypewriterAnnotationInformation.XmlRoot, which that
                    // class's AppendToDocument writes.
                    foreach (var element in typewriterAnnotations.Elements("TypewriterAnnotationInformation").Where(e => e != null))
                    {
                        TypewriterAnnotationInformation item = TypewriterAnnotationInformation.FromXElement(element);
                        if (item != null)
                        {
                            analyzedDocument.TypewriterAnnotations.Add(item);
                        }
                    }
                }

                var freehandAnnotations = root.Element("freehandAnnotations");
                if (freehandAnnotations != null)
                {
                    analyzedDocument.FreehandAnnotations = new List<AnnotationInformation>();

                    foreach (var element in freehandAnnotations.Elements("FreehandAnnotationInformation").Where(e => e != null))
                    {
                        AnnotationInformation item = AnnotationInformation.FromXElement(element);
                        if (item != null)
                        {
                            analyzedDocument.FreehandAnnotations.Add(item);
                        }
                    }
                }

                // Form elements are read last. After reading, they are sorted by CustomOrder.
                // OrderBy is a stable sort, so elements with equal CustomOrder keep their order
                // from the document.
                XElement formsElementsNode = root.Element("formsElements");
                if (formsElementsNode != null)
                {
                    //the allow annotations flag must be set before any actions on the forms fields are executed
                    analyzedDocument.IsFormFillingAllowed = XmlUtils.GetAttributeBoolValue(formsElementsNode, "isFormFillingAllowed");

                    analyzedDocument.FormsElements = new List<FormsElement>();

                    // Every child element is a candidate form element. Its local name picks the
                    // parser, and names that match none of the five cases leave formElement null,
                    // so they are skipped.
                    foreach (var node in formsElementsNode.Elements())
                    {
                        if (node == null)
                        {
                            continue;
                        }

                        FormsElement formElement = null;

                        switch (node.Name.LocalName)
                        {
                            case FormElementType.TextBox:
                                formElement = TextBox.FromXElement(node, false);
                                break;

                            case FormElementType.ListBox:
                                formElement = ListBox.FromXElement(node, false);
                                break;

                            case FormElementType.ComboBox:
                                formElement = ComboBox.FromXElement(node, false);
                                break;

                            case FormElementType.RadioButton:
                                formElement = RadioButton.FromXElement(node, false);
                                break;

                            case FormElementType.CheckBox:
                                formElement = CheckBox.FromXElement(node, false);
                                break;
                        }

                        if (formElement != null)
                        {
                            analyzedDocument.FormsElements.Add(formElement);
                        }
                    }

                    //update isValueSet of empty radiobuttons in order to build group twins of radiobuttons in all cases
                    if (analyzedDocument.FormsElements.Any(e => e is RadioButton))
                    {
                        // Each radio button belongs to its own group, so the net effect is that
                        // every radio button ends up with SetIsValueSet(true). The outer loop
                        // repeats this for each button: three buttons in one group give nine
                        // calls.
                        foreach (var radioButton in analyzedDocument.FormsElements.Where(e => e is RadioButton))
                        {
                            var groupName = ((RadioButton)radioButton).GroupName;

                            // Group membership is decided by GroupName equality. A button with a
                            // null GroupName would throw here when its group is looked up.
                            foreach (var r in analyzedDocument.FormsElements.Where(e =>
                                                        e is RadioButton && ((RadioButton)e).GroupName.Equals(groupName)))
                            {
                                ((RadioButton)r).SetIsValueSet(true);
                            }
                        }
                    }

                    //sort the form controls according to their custom order
                    analyzedDocument.FormsElements = analyzedDocument.FormsElements.OrderBy(e => e.CustomOrder).ToList();
                }

                // The PageSizes, SignatureFields, Attachments, annotation and FormsElements
                // properties stay null for any section that was absent.
                return analyzedDocument;
            }

            return null;
        }

        #endregion // Methods
    }
}
