using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// Represents a DocumentId.
    /// </summary>
    public class DocumentId : ConfigElementRoot
    {
        /// <summary>
        /// The xml root name of the element.
        /// </summary>
        public const string XmlRoot = nameof(DocumentId);

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentId"/> class.
        /// </summary>
        public DocumentId()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentId"/> class.
        /// </summary>
        /// <param name="root">The root.</param>
        public DocumentId(XElement root)
        {
            if (root != null)
            {
                // The whole text content of the element becomes the Id, including the text of any
                // child elements.
                Id = root.Value;
            }
        }

        private string _id;

        /// <summary>
        /// Gets or sets the Id
        /// </summary>
        /// <value>
        /// The Id.
        /// </value>
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Creates new instance of DocumentId based on XML element
        /// </summary>
        /// <param name="root">The root.</param>
        /// <returns>A new DocumentId instance</returns>
        public static DocumentId FromXElement(XElement root)
        {
            if (root != null)
            {
                return new DocumentId(root);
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
            if (outputDefinition.AddXmlComments) writer.WriteComment("contains the title Id");
            // DocumentId writes just one element holding the Id, and DocumentIds places these
            // inside its wrapper.
            XmlUtils.WriteElement(writer, XmlRoot, Id);
        }
    }
}
