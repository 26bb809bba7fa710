/*
 * Parses the encryption configuration from an XML tree by passing its stored lazy dependencies to
 * EncryptionConfig.FromXElement, without evaluating them itself.
 */
namespace quatevio.Common.ConfigEncrypter
{
    using System;
    using System.Xml.Linq;

    using quatevio.Common.Xml;
    using quatevio.Common.ConfigEncrypter.Types;
    using quatevio.Common.Xml.Parsing;

    public class EncryptionConfigurationXmlParser : IEncryptionConfigurationXmlParser
    {
        private readonly Lazy<IXmlUtilities> xmlUtils;
        private readonly Lazy<IXElementParser> xElementParser;

        public EncryptionConfigurationXmlParser(Lazy<IXmlUtilities> xmlUtils, Lazy<IXElementParser> xElementParser)
        {
            this.xmlUtils = xmlUtils;
            this.xElementParser = xElementParser;
        }

        /// <summary>
        /// Returns null when root is null or has no configuration element.
        /// </summary>
        public EncryptionConfig GetEncryptionConfigFromXml(XElement root) =>
            EncryptionConfig.FromXElement(root, this.xmlUtils, this.xElementParser);
    }
}
