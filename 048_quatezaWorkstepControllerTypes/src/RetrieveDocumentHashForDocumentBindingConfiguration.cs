/*
 * Configures which hash algorithm, out of three, is used for the document binding, and which bound
 * document (docRef) it applies to. The XML form is one element whose text is the algorithm name
 * and whose docRef attribute is the document number. The constructor reads that element, and
 * AppendToDocument writes the same shape under the name hashAlgorithm.
 */
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Exceptions;

namespace quateza.WorkstepController.Types
{
    public class RetrieveDocumentHashForDocumentBindingConfiguration : ConfigElementRoot
    {
        public enum Hashes
        {
            Sha1,
            Sha256,
            Sha512
        }

        /// <summary>
        /// The document number defaults to 1 here and when the docRef attribute is missing, so a
        /// single bound document needs no attribute.
        /// </summary>
        public RetrieveDocumentHashForDocumentBindingConfiguration()
        {
            DocRefNumber = 1;
        }

        public RetrieveDocumentHashForDocumentBindingConfiguration(XElement root)
            : base(root)
        {
            if (root != null)
            {
                // The algorithm name is the element's own text content, not a child element,
                // matching how AppendToDocument writes it.
                HashAlgorithm = (Hashes)XmlUtils.EnumParse(typeof(Hashes), root.Value, true);

                DocRefNumber = XmlUtils.GetAttributeIntValue(root, "docRef", 1);
            }
        }

        public Hashes HashAlgorithm { get; set; }

        /// <summary>
        /// Gets or sets the document reference number.
        /// </summary>
        public int DocRefNumber { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The hash algorithm is optional and will default to Sha256");
            }

            writer.WriteStartElement("hashAlgorithm");
            // Written as an attribute right after the start tag, because XmlWriter accepts
            // attributes only before any content of the element.
            writer.WriteAttributeString("docRef", XmlConvert.ToString(DocRefNumber));
            writer.WriteValue(HashAlgorithm.ToString());
            writer.WriteEndElement();
        }
    }
}
