/*
 * Configures a document state change: the target state, a reason and the number of the bound
 * document. The XML constructor reads all three from child elements named DocumentState, Reason
 * and docRef. AppendToDocument writes them back under a setDocumentState element, with an optional
 * XML comment noting that a rejection needs a reason. Reason defaults to an empty string when its
 * element is missing. Unlike the hash configuration, docRef here is a child element and not an
 * attribute.
 */
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Exceptions;

namespace quateza.WorkstepController.Types
{
    public class SetOptionalDocumentStateConfiguration : ConfigElementRoot
    {
        public const string XmlRoot = "SetOptionalDocumentStateConfiguration";

        public SetOptionalDocumentStateConfiguration(XElement root)
            : base(root)
        {
            if (root != null)
            {
                // The state is read from the DocumentState child by name through the shared enum
                // parser.
                DocumentState = (Enums.DocumentStates)XmlUtils.EnumParse(typeof(Enums.DocumentStates), XmlUtils.GetValue(root, nameof(DocumentState), false), true);
                // An empty string is passed as the default, so Reason is not null after reading
                // from XML, even without a Reason element.
                Reason = XmlUtils.GetValue(root, nameof(Reason), string.Empty);
                // Read from a docRef child element with no default passed here, whereas the hash
                // binding configuration reads docRef as an attribute with a default of 1.
                DocRefNumber = XmlUtils.GetIntValue(root, "docRef");
            }
        }

        public SetOptionalDocumentStateConfiguration()
        {
        }

        public Enums.DocumentStates DocumentState { get; set; }

        public string Reason { get; set; }

        public int DocRefNumber { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("A reason must be provided whenever the document state is set to rejected");
            }

            writer.WriteStartElement("setDocumentState");
            // Written by enum member name, the same form the constructor parses back.
            writer.WriteElementString(nameof(DocumentState), System.Enum.GetName(typeof(Enums.DocumentStates), DocumentState));
            this.WriteElement(writer, outputDefinition.AddXmlComments, nameof(Reason), Reason, "Only required if state is set to rejected or enquired");
            this.WriteElement(writer, outputDefinition.AddXmlComments, "docRef", DocRefNumber, "Required if multiple documents are bound via config attribute docRef");
            writer.WriteEndElement();
        }
    }
}
