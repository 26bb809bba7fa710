/*
 * Represents a binding to a byte range of some data by its digest, and converts it to and from
 * XML. FromData cuts the range from offset to offset plus length out of a byte array, hashes it
 * with the chosen algorithm and hands the result to FromHash, which only fills the properties.
 * ToXmlDocument writes a HashBinding element that FromXml reads back, while
 * FromXmlAlternativeFormat reads a differently named GetDocumentBinding element into the same
 * properties. The properties are plain fields with no validation, so values set directly are
 * serialized as they stand.
 */
namespace quateza.Sdk.Biometric.Signature.Types.Binding
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;
    using quateza.Sdk.CryptoUtilities.Digests;
    using quateza.Sdk.Utilities.Xml;

    public class HashBinding : IBinding
    {
        /// <summary>
        /// Root element name written by ToXmlDocument and expected by FromXml, but both use the
        /// literal string rather than this constant, so the three must be changed together.
        /// </summary>
        public const string XmlRootNode = "HashBinding";

        /// <summary>
        /// Root name checked by FromXmlAlternativeFormat; ToXmlDocument never writes this layout,
        /// so it is only ever read here.
        /// </summary>
        public const string XmlRootAlternativeFormat = "GetDocumentBinding";

        private string transactionIdentifier;

        private byte[] hash;

        private Digest.DigestAlgorithms digestAlgorithm;

        private long offset;

        private long length;

        public string TransactionIdentifier
        {
            get
            {
                return transactionIdentifier;
            }

            set
            {
                transactionIdentifier = value;
            }
        }

        public byte[] Hash
        {
            get
            {
                return hash;
            }

            set
            {
                hash = value;
            }
        }

        public Digest.DigestAlgorithms DigestAlgorithm
        {
            get
            {
                return digestAlgorithm;
            }

            set
            {
                digestAlgorithm = value;
            }
        }

        public long Offset
        {
            get
            {
                return offset;
            }

            set
            {
                offset = value;
            }
        }

        public long Length
        {
            get
            {
                return length;
            }

            set
            {
                length = value;
            }
        }

        /// <summary>
        /// Children are written as Hash, DigestAlgorithm, Offset, Length, then the optional
        /// TransactionIdentifier. FromXml looks each child up by name rather than by position.
        /// </summary>
        public virtual XmlDocument ToXmlDocument()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
                {
                    writer.WriteStartElement("HashBinding");
                    writer.WriteAttributeString("version", "1");
                    writer.WriteStartElement("Hash");
                    writer.WriteAttributeString("encoding", "base64");
                    // Hash must be set, because Convert.ToBase64String throws
                    // ArgumentNullException on null.
                    writer.WriteString(Convert.ToBase64String(Hash));
                    writer.WriteEndElement(); // Hash
                    writer.WriteStartElement("DigestAlgorithm");
                    // Writes the enum member name, which FromXml parses back case-insensitively.
                    writer.WriteString(DigestAlgorithm.ToString());
                    writer.WriteEndElement(); // DigestAlgorithm
                    writer.WriteStartElement("Offset");
                    // Invariant culture keeps the digits free of locale formatting, so long.Parse
                    // with the same culture in FromXml reads them back.
                    writer.WriteString(Offset.ToString(CultureInfo.InvariantCulture));
                    writer.WriteEndElement(); // Offset
                    writer.WriteStartElement("Length");
                    writer.WriteString(Length.ToString(CultureInfo.InvariantCulture));
                    writer.WriteEndElement(); // Length
                    // A null or empty identifier omits the element, so after a round trip through
                    // FromXml it comes back as null, not empty.
                    if (!string.IsNullOrEmpty(TransactionIdentifier))
                    {
                        writer.WriteStartElement("TransactionIdentifier");
                        writer.WriteString(TransactionIdentifier);
                        writer.WriteEndElement(); // TransactionIdentifier
                    }
                    writer.WriteEndElement(); // HashBinding
                    // Flushing pushes the buffered XML into the stream, and rewinding lets the
                    // document be read from the first byte instead of from the end of the written
                    // data.
                    writer.Flush();
                    stream.Position = 0;

                    return SafeXmlDocument.FromStream(stream, false);
                }
            }
        }

        /// <summary>
        /// Sets the properties from an already computed digest without checking that hash, offset
        /// and length agree; TransactionIdentifier stays null.
        /// </summary>
        public static HashBinding FromHash(byte[] hash, Digest.DigestAlgorithms digestAlgorithm, long dataOffset, long dataRange)
        {
            var retval = new HashBinding()
            {
                Length = dataRange,
                DigestAlgorithm = digestAlgorithm,
                Hash = hash,
                Offset = dataOffset
            };
            return retval;
        }


        public static HashBinding FromData(byte[] data, Digest.DigestAlgorithms digestAlgorithm, long dataOffset, long dataRange)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            // With a 10-byte array, offset 4 and range 6 pass because 4 + 6 = 10, while range 7
            // would reach past the end and throws.
            if (dataOffset < 0 || dataRange < 0 || dataOffset + dataRange > data.Length)
            {
                throw new ArgumentOutOfRangeException("dataOffset", "outside the data array");
            }

            // Only the selected slice is copied and hashed, so the digest covers exactly the bytes
            // from offset up to offset + range - 1.
            var hashData = new byte[dataRange];
            Array.Copy(data, dataOffset, hashData, 0, dataRange);

            var digest = new Digest(digestAlgorithm);
            var hash = digest.ComputeHash(hashData);

            return FromHash(hash, digestAlgorithm, dataOffset, dataRange);
        }

        /// <summary>
        /// Hashes the whole array, recording offset 0 and the array length. The null check is
        /// needed here because data.Length is read before the inner overload can check it.
        /// </summary>
        public static HashBinding FromData(byte[] data, Digest.DigestAlgorithms digestAlgorithm)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            return FromData(data, digestAlgorithm, 0, data.Length);
        }

        public static HashBinding FromXml(XmlElement root)
        {
            if (root == null)
            {
                throw new ArgumentException("xml element must not be null");
            }
            if (!root.Name.Equals("HashBinding"))
            {
                throw new ArgumentException("unknown xml root element: " + root.Name);
            }
            string transactionIdentifier = null;
            // TransactionIdentifier is optional; the other four children are required, and a
            // missing one makes SelectSingleNode return null, ending in a NullReferenceException.
            if (root.SelectSingleNode("TransactionIdentifier") != null)
                transactionIdentifier = root.SelectSingleNode("TransactionIdentifier").InnerText.Trim();
            // Every value is trimmed before parsing, so whitespace around the text is tolerated;
            // bad Base64, an unknown algorithm name or a non-numeric offset or length throws from
            // the parser.
            return new HashBinding()
            {
                Hash = Convert.FromBase64String(root.SelectSingleNode("Hash").InnerText.Trim()),
                DigestAlgorithm = (Digest.DigestAlgorithms)Enum.Parse(typeof(Digest.DigestAlgorithms), root.SelectSingleNode("DigestAlgorithm").InnerText.Trim(), true),
                Offset = long.Parse(root.SelectSingleNode("Offset").InnerText.Trim(), CultureInfo.InvariantCulture),
                Length = long.Parse(root.SelectSingleNode("Length").InnerText.Trim(), CultureInfo.InvariantCulture),
                TransactionIdentifier = transactionIdentifier
            };
        }

        /// <summary>
        /// Reads the GetDocumentBinding layout, where the digest sits in DigestValue and the length
        /// in DataLength; TransactionIdentifier is set to empty rather than null.
        /// </summary>
        public static HashBinding FromXmlAlternativeFormat(XmlElement root)
        {
            if (root == null)
            {
                throw new ArgumentException("xml element must not be null");
            }
            if (!root.Name.Equals(XmlRootAlternativeFormat))
            {
                throw new ArgumentException("unknown xml root element: " + root.Name);
            }
            return new HashBinding()
            {
                Hash = Convert.FromBase64String(root.SelectSingleNode("DigestValue").InnerText.Trim()),
                DigestAlgorithm = (Digest.DigestAlgorithms)Enum.Parse(typeof(Digest.DigestAlgorithms), root.SelectSingleNode("DigestAlgorithm").InnerText.Trim(), true),
                Offset = long.Parse(root.SelectSingleNode("Offset").InnerText.Trim(), CultureInfo.InvariantCulture),
                Length = long.Parse(root.SelectSingleNode("DataLength").InnerText.Trim(), CultureInfo.InvariantCulture),
                TransactionIdentifier = string.Empty
            };
        }
    }
}
