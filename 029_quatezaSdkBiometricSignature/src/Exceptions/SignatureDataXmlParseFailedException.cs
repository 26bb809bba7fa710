using System;
using System.Xml;

namespace quateza.Sdk.Biometric.Signature.Exceptions
{
    /// <summary>
    ///   The Exception that is thrown when conversion from XmlDocument to SignatureDataContainer fails.
    /// </summary>
    public class SignatureDataXmlParseFailedException : ArgumentException
    {
        private XmlDocument _rawXml;

        /// <summary>
        ///   Initializes a new instance of the <see cref="SignatureDataXmlParseFailedException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="rawXml">The invalid XML document.</param>
        /// <param name="innerException">The inner exception.</param>
        public SignatureDataXmlParseFailedException(string message, XmlDocument rawXml, Exception innerException)
            : base(message + "\n" + Environment.NewLine +
                       (rawXml == null ? "Raw XML: (null)" : rawXml.OuterXml), innerException)
        {
            // The document is kept so callers can inspect the input that failed to map.
            RawXml = rawXml;
        }
        /// <summary>
        ///   Gets the Xml Document that could not be mapped onto a SignatureDataContainer.
        /// </summary>
        /// <value>The raw XML.</value>
        public XmlDocument RawXml
        {
            get { return _rawXml; }
            private set { _rawXml = value; }
        }
    }
}
