/*
 * Binds by a transaction identifier alone and converts that identifier to and from a
 * TransactionBinding XML element carrying a version attribute.
 */
using System;
using System.Text;
using System.Xml;
using quateza.Sdk.Utilities.Xml;
using System.IO;

namespace quateza.Sdk.Biometric.Signature.Types.Binding
{
    public class TransactionBinding : IBinding
    {
        public const string XmlRootNode = "TransactionBinding";

        private string transactionIdentifier;

        public string TransactionIdentifier
        {
            get { return this.transactionIdentifier; }
            set { this.transactionIdentifier = value; }
        }

        /// <summary>
        /// Unlike HashBinding, the TransactionIdentifier element is written whether or not the
        /// identifier is set.
        /// </summary>
        public XmlDocument ToXmlDocument()
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new XmlTextWriter(stream, Encoding.UTF8))
                {
                    writer.WriteStartElement("TransactionBinding");
                    writer.WriteAttributeString("version", "1");

                    writer.WriteStartElement("TransactionIdentifier");
                    writer.WriteString(this.TransactionIdentifier);
                    writer.WriteEndElement(); // TransactionIdentifier

                    writer.WriteEndElement();// TransactionBinding
                    writer.Flush();
                    stream.Position = 0;

                    return SafeXmlDocument.FromStream(stream, false);
                }
            }
        }

        public static TransactionBinding FromXml(XmlElement root)
        {
            if (root == null)
            {
                throw new ArgumentException("xml element must not be null");
            }
            // The name check is case-sensitive and uses the literal root name, matching what
            // ToXmlDocument writes.
            if (!root.Name.Equals("TransactionBinding"))
            {
                throw new ArgumentException("unknown xml root element: " + root.Name);
            }

            // InnerText is taken without trimming, unlike HashBinding.FromXml, so surrounding
            // whitespace is kept; a missing TransactionIdentifier element gives a
            // NullReferenceException.
            return new TransactionBinding()
            {
                TransactionIdentifier = root.SelectSingleNode("TransactionIdentifier").InnerText,
            };
        }
    }
}
