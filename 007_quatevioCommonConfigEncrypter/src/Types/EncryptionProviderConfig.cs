/*
 * Base type for a provider definition. FromXElement chooses the concrete definition from the
 * ProviderType attribute, compared case-insensitively. The vault encrypter type is the only one
 * accepted, and any other value, including a missing attribute, throws.
 */
namespace quatevio.Common.ConfigEncrypter.Types
{
    using System;
    using System.Xml.Linq;

    using quatevio.Common.Xml;
    using quatevio.Common.Xml.Parsing;

    public abstract class EncryptionProviderConfig
    {
        public const string XmlRoot = "EncryptionProvider";

        // Protected to prevent direct instantiation.
        protected EncryptionProviderConfig()
        {
        }

        protected EncryptionProviderConfig(XElement root, Lazy<IXmlUtilities> xmlUtilities)
        {
            // Optional.
            this.Id = xmlUtilities.Value.GetAttribute(root, "Id", false)?.Value;
        }

        /// <summary>
        /// Null when the attribute is absent; such definitions never count as duplicates.
        /// </summary>
        public string Id { get; set; }

        public static EncryptionProviderConfig FromXElement(XElement root, Lazy<IXmlUtilities> xmlUtilities, Lazy<IXElementParser> elementParser)
        {
            if (root is null)
            {
                return null;
            }

            var providerTypeXAttribute = xmlUtilities.Value.GetAttribute(root, "ProviderType", false)?.Value;
            // ToLowerInvariant lets the type name match in any letter casing.
            if (providerTypeXAttribute?.ToLowerInvariant() == "quateza.sdk.encryption.vault.vaultkeyproviderencrypter")
            {
                return VaultEncryptionProviderConfig.FromXElement(root, xmlUtilities, elementParser);
            }

            throw new Quatevio.Ssp.Common.QuatevioException.QuatevioArgumentException(
                ConfigEncrypterLogMessages.EncryptionTypeNotSupported(providerTypeXAttribute));
        }
    }
}
