/*
 * An ArgumentException that keeps the XmlDocument it was given and puts that document's markup
 * into its message.
 */
using System;
using System.Xml;

namespace quateza.Sdk.Biometric.Signature.Exceptions
{
    public class SignatureDataXmlParseFailedException : ArgumentException
    {
        private XmlDocument _rawXml;

        /// <summary>
        /// The message is the given text, then a newline and the document's OuterXml, or "[EMPTY]"
        /// when rawXml is null; RawXml then stays null.
        /// </summary>
        public SignatureDataXmlParseFailedException(string message, XmlDocument rawXml, Exception innerException)
            : base(message + @".
                   '
XML Content:
                   '" + Environment.NewLine + (rawXml != null ? rawXml.OuterXml : "[EMPTY]"), innerException)
        {
            RawXml = rawXml;
        }

        public XmlDocument RawXml
        {
            get => _rawXml;

            private set => _rawXml = value;
        }
    }
}
