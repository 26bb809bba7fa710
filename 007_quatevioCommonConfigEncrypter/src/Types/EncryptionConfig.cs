/*
 * Holds the encryption provider definitions parsed from a tree's configuration element;
 * FromXElement finds that element, turns each provider child into a typed definition and rejects
 * repeated Ids.
 */
namespace quatevio.Common.ConfigEncrypter.Types
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using quatevio.Common.Xml;
    using quatevio.Common.Xml.Parsing;

    public class EncryptionConfig
    {
        public const string XmlRoot = "EncryptionConfiguration";

        public EncryptionConfig()
        {
            this.EncryptionProviderConfigs = new List<EncryptionProviderConfig>();
        }

        public List<EncryptionProviderConfig> EncryptionProviderConfigs { get; set; }

        /// <summary>
        /// Returns null for a null root or when no configuration element is found, in which case
        /// ConfigEncrypter builds no providers.
        /// </summary>
        public static EncryptionConfig FromXElement(XElement root, Lazy<IXmlUtilities> xmlUtilities, Lazy<IXElementParser> elementParser)
        {
            if (root is null)
            {
                return null;
            }

            var config = xmlUtilities.Value.GetNode(root, Constants.EasyConfigXmlRoot, true);
            if (config is null)
            {
                return null;
            }

            var result = new EncryptionConfig();
            // Only direct children named EncryptionProvider are read.
            var encryptionProviders = config.Elements(EncryptionProviderConfig.XmlRoot);
            foreach (var encryptionProvider in encryptionProviders)
            {
                // Parse the config.
                var encryptionProviderConfig = EncryptionProviderConfig.FromXElement(encryptionProvider, xmlUtilities, elementParser);

                // Validate that no encryption provider with the same ID exists.
                if (result.EncryptionProviderConfigs.Any(e => e.Id != null && e.Id.Equals(encryptionProviderConfig.Id)))
                {
                    // Ids compare ordinally and case-sensitively, and null Ids never clash: Ids A
                    // and A throw, while A and a are both kept.
                    throw new Quatevio.Ssp.Common.QuatevioException.QuatevioArgumentException(
                        ConfigEncrypterLogMessages.DuplicateEncryptionProviderIdsNotAllowed);
                }

                result.EncryptionProviderConfigs.Add(encryptionProviderConfig);
            }

            return result;
        }
    }
}
