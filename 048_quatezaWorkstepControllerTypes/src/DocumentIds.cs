using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// Contains a list of DocumentIds.
    /// </summary>
    public partial class DocumentIds : ConfigElement
    {
        /// <summary>
        /// The xml root name of the element.
        /// </summary>
        public const string XmlRoot = nameof(DocumentIds);

        private List<DocumentId> _Documents;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentIds"/> class.
        /// </summary>
        public DocumentIds()
        {
            this.Documents = new List<DocumentId>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentIds"/> class.
        /// </summary>
        /// <param name="root">The root.</param>
        public DocumentIds(XElement root)
        {
            this.Documents = new List<DocumentId>();
            // Only direct DocumentId children are read. The element is required here, because a
            // null root throws, whereas FromXElement returns null instead.
            foreach (XElement titlePageElement in root.Elements(nameof(DocumentId)))
            {
                // FromXElement never returns null for an element that exists, so every entry added
                // here is non-null.
                this.Documents.Add(DocumentId.FromXElement(titlePageElement));
            }
        }

        /// <summary>
        /// Gets or sets the Documents.
        /// </summary>
        /// <value>
        /// The Documents.
        /// </value>
        public List<DocumentId> Documents
        {
            get { return _Documents; }
            set { _Documents = value; }
        }

        /// <summary>
        /// Creates new instance of the class DocumentIds based on XML element
        /// </summary>
        /// <param name="root">The root.</param>
        /// <returns>An new instance of DocumentIds</returns>
        public static DocumentIds FromXElement(XElement root)
        {
            if (root != null)
            {
                return new DocumentIds(root);
            }
            return null;
        }

        /// <summary>
        /// Appends this element to an xml writer component.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="outputDefinition">The output definition.</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments) writer.WriteComment("Collection of all the documentIds");
            writer.WriteStartElement(nameof(DocumentIds));

            // Documents must be non-null at this point. It is only null if a caller set it to null
            // through the setter.
            foreach (DocumentId titlePage in this.Documents)
            {
                titlePage.AppendToDocument(writer, outputDefinition);
            }
            writer.WriteEndElement();
        }
    }
}
