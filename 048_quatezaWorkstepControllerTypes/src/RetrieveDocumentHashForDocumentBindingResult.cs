/*
 * Carries the details of how a document was hashed: the algorithm, the raw hash bytes, the total
 * length of the document at hashing time and the byte offset used in hashing. FromXElement builds
 * an instance from the child elements hashAlgorithm, hash, length and offset, and returns null for
 * a null element. AppendToDocument writes the same four children under a hashingInformation
 * element. When output comments are enabled, an XML comment goes before each value explaining it,
 * so the written XML documents itself.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Exceptions;

namespace quateza.WorkstepController.Types
{
    public class RetrieveDocumentHashForDocumentBindingResult : ConfigElement
    {
        public const string XmlRoot = "documentHashInformation";

        public RetrieveDocumentHashForDocumentBindingResult()
        {
        }

        public RetrieveDocumentHashForDocumentBindingConfiguration.Hashes HashAlgorithm { get; set; }

        /// <summary>
        /// Held as raw bytes here, but travels as Base64 text in the XML.
        /// </summary>
        public byte[] Hash { get; set; }

        public long Length { get; set; }

        public long Offset { get; set; }

        /// <summary>
        /// Reads the four values from the children of the given element. The algorithm name goes
        /// through the shared enum parser, and the hash text is decoded with
        /// Convert.FromBase64String, which throws when the text is not valid Base64.
        /// </summary>
        public static RetrieveDocumentHashForDocumentBindingResult FromXElement(XElement root)
        {
            if (root != null)
            {
                var element = new RetrieveDocumentHashForDocumentBindingResult();
                element.HashAlgorithm = (RetrieveDocumentHashForDocumentBindingConfiguration.Hashes)XmlUtils.EnumParse(typeof(RetrieveDocumentHashForDocumentBindingConfiguration.Hashes), XmlUtils.GetValue(root, "hashAlgorithm", false), true);
                // Any text that is not valid Base64 fails the whole read here, instead of
                // producing a partial result.
                element.Hash = Convert.FromBase64String(XmlUtils.GetValue(root, "hash", false));
                element.Length = XmlUtils.GetLongValue(root, "length");
                element.Offset = XmlUtils.GetLongValue(root, "offset");

                return element;
            }

            return null;
        }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                // Emitted before the start tag, so it sits outside the hashingInformation element.
                writer.WriteComment("Optional element, will be included if the connector would like to disclose details about the hashing process");
            }

            // The element name written here is hashingInformation, which differs from the XmlRoot
            // constant; FromXElement reads only the children and does not check the name of the
            // element it is given.
            writer.WriteStartElement("hashingInformation");

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The hash algorithm used if a connector hashed the document via the");
            }

            XmlUtils.WriteElement(writer, "hashAlgorithm", HashAlgorithm.ToString());

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Base64 encoded hash value");
            }

            XmlUtils.WriteElement(writer, "hash", Hash);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The total byte length of the document at the time of hashing");
            }

            XmlUtils.WriteElement(writer, "length", Length);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The byte offset regarding the hashing process. May be used by the connector in cases where part of the document (e.g. 2 signature references) is excluded from hashing");
            }

            XmlUtils.WriteElement(writer, "offset", Offset);

            writer.WriteEndElement();
        }
    }
}
