/*
 * Encrypts and decrypts marked elements of an XML configuration tree in place. Encrypt reads the
 * provider definitions from the tree's encryption configuration element and builds one vault
 * encrypter per definition, keyed by its Id. It then replaces the content of each element carrying
 * the marker attribute with ciphertext, swaps the marker for the encrypted attribute and records
 * the key identifier used. Sec2 elements need no provider and use symmetric password encryption.
 * Decryption reverses this: an element is swapped for its parsed plaintext, or rebuilt in place
 * when it has no parent, and gets its marker attribute back so it can be encrypted again.
 */
namespace quatevio.Common.ConfigEncrypter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    using quatevio.Sdk.Log4Net;

    using quateza.Sdk.Crypto.Utilities;
    using quateza.Sdk.Encryption.Vault;

    using quatevio.Common.ConfigEncrypter.Types;
    using quatevio.Common.Utils;
    using quatevio.Common.Xml;
    using quatevio.Common.Xml.Parsing;
    using quatevio.Common.Xml.String;

    public partial class ConfigEncrypter : quatevio.Common.ConfigEncrypter.IConfigEncrypter
    {
        /// <summary>
        /// Fallback log for instances constructed without one.
        /// </summary>
        private static readonly IQuatevioLog EncryptionLog = QuatevioLogCollector.Create("quatevio.Common.ConfigEncrypter");

        private readonly IQuatevioLog log;

        /// <summary>
        /// Passing null, the default, selects the shared class-level log.
        /// </summary>
        public ConfigEncrypter(IQuatevioLog log = null)
        {
            this.log = log ?? EncryptionLog;
        }

        /// <summary>
        /// Created on first use with the default log, then reused by every static wrapper below.
        /// </summary>
        private static ConfigEncrypter singleton = null;
        internal static ConfigEncrypter GetSingleton()
        {
            return singleton ?? (singleton = new ConfigEncrypter());
        }

        /// <summary>
        /// Main encryption method, accepts an xml element and returns it with its marked elements encrypted.
        /// </summary>
        /// <param name="rootElement">The element that needs to be encrypted</param>
        public XElement Encrypt(XElement rootElement)
        {
            // A null root yields null without building any providers.
            if (rootElement == null)
            {
                return null;
            }

            // Caches the key identifier chosen for each provider type, so all elements of one type
            // in this call share a key; for example, three elements of type A ask the provider for
            // a key only once.
            var encryptionKeys = new Dictionary<string, string>();
            // Built before any element changes, because the configuration element lives in the
            // same tree and must still be readable.
            var encryptionProviders = GetEncryptionProvidersFromEncrtyptionConfigForRootElement(rootElement);
            var elementsForEncryption = FilterElementsForEncryptionInRootElement(rootElement);
            foreach (var elementForEncryption in elementsForEncryption)
            {
                EncryptElementReference(elementForEncryption, ref encryptionKeys, encryptionProviders);
            }

            return rootElement;
        }

        /// <summary>
        /// Main decryption method, accepts an xml element and returns it with its encrypted elements decrypted.
        /// </summary>
        /// <param name="rootElement">The element that needs to be decrypted</param>
        public XElement Decrypt(XElement rootElement)
        {
            // Delegates with forceDecryptingVault false, the mode in which Sec2 elements are
            // decrypted as well.
            return this.Decrypt(rootElement, false);
        }

        /// <summary>
        /// Decrypts e until it no longer carries the encrypted attribute, then each encrypted
        /// descendant, and recurses into every replacement because decrypted XML may itself contain
        /// encrypted elements.
        /// </summary>
        private void DecryptElementRecursively(
            XElement e,
            bool forceDecryptingVault,
            Dictionary<string, VaultKeyProviderEncrypter> encryptionProviders)
        {
            // Loops because restoring an element in place copies the decrypted attributes back
            // onto e, which can bring another encrypted layer; a null result means nothing more
            // can be done.
            while (e.Attribute(Constants.EncryptAttributeXmlName) != null)
            {
                if (DecryptElementReference(e, forceDecryptingVault, encryptionProviders) == null)
                {
                    break;
                }
            }

            // ToList takes the matches first, since each decryption swaps a descendant out of the
            // tree being walked.
            foreach (var descendant in FilterElementsForDecryptionInRootElement(e, false).ToList())
            {
                var decryptedDescendant = DecryptElementReference(descendant, forceDecryptingVault, encryptionProviders);
                if (decryptedDescendant != null)
                {
                    // Recursion continues on the returned replacement, not on the detached
                    // original.
                    DecryptElementRecursively(decryptedDescendant, forceDecryptingVault, encryptionProviders);
                }
            }
        }

        /// <summary>
        /// Encrypts one marked element in place; unmarked elements, empty leaves, elements with no
        /// matching provider and non-Sec2 elements in the configuration are left as they are.
        /// </summary>
        private void EncryptElementReference(
            XElement e,
            ref Dictionary<string, string> encryptionKeys,
            Dictionary<string, VaultKeyProviderEncrypter> encryptionProviders)
        {
            var protectedAttribute = e.Attribute(Constants.EncryptAttributeXmlNameValue);
            var type = protectedAttribute?.Value;
            if (string.IsNullOrWhiteSpace(type))
            {
                return;
            }

            // A leaf holding only whitespace has nothing to protect, so its marker stays.
            if (!e.HasElements && string.IsNullOrWhiteSpace(e.Value))
            {
                return;
            }

            // Apart from Sec2, the configuration element and everything under it stay readable so
            // the providers can be rebuilt from the tree; Sec2 needs no provider and may be
            // applied there.
            if (!type.Equals(Constants.EncryptionType.EncryptSec2))
            {
                if (Constants.EasyConfigXmlRoot.Equals(e.Name.LocalName))
                {
                    return;
                }
                else
                {
                    for (var parent = e.Parent; parent != null; parent = parent.Parent)
                    {
                        if (Constants.EasyConfigXmlRoot.Equals(parent.Name.LocalName))
                        {
                            return;
                        }
                    }
                }
            }

            try
            {
                if (type.Equals(Constants.EncryptionType.EncryptSec2))
                {
                    // Encrypts the whole element, tags and attributes included, so decryption can
                    // parse it back into an element.
                    var encryptedValueSec2 = SymmetricStringEncryption.EncryptSec2Password(e.ToString(SaveOptions.None));
                    ReplaceWithEncryptedValue(e, encryptedValueSec2);
                }
                else
                {
                    // Provider Ids must match the type attribute exactly, including case.
                    var encryptionProviderForThisElement = encryptionProviders.FirstOrDefault(ep => ep.Key.Equals(type)).Value;
                    if (encryptionProviderForThisElement == null)
                    {
                        // A missing provider is logged and the element skipped, whereas decryption
                        // throws in the same case.
                        this.log?.Error(ConfigEncrypterLogMessages.NoEncryptionProviderConfigCanBeFoundForKey(
                            type,
                            e.Name.LocalName,
                            string.Empty));

                        return;
                    }

                    var addKey = false;
                    encryptionKeys.TryGetValue(type, out string encryptionKey);
                    if (string.IsNullOrWhiteSpace(encryptionKey))
                    {
                        // Only the first element of a type asks the provider; a blank answer
                        // leaves the key null and caches nothing, so the next element of that type
                        // asks again.
                        var newEncryptionKeyIdentifier = encryptionProviderForThisElement.GetEncryptionKeyIdentifier();
                        if (!string.IsNullOrWhiteSpace(newEncryptionKeyIdentifier))
                        {
                            encryptionKey = newEncryptionKeyIdentifier;
                            addKey = true;
                        }
                    }

                    var encryptedValueVault = encryptionProviderForThisElement.Encrypt(e.ToString(), encryptionKey);
                    ReplaceWithEncryptedValue(e, encryptedValueVault);
                    // Stored so decryption can pass the same key identifier back; a null key
                    // removes the attribute instead.
                    e.SetAttributeValue(Constants.KeyAttributeXmlName, encryptionKey);

                    if (addKey)
                    {
                        encryptionKeys.AddOrUpdate(type, encryptionKey);
                    }
                }
            }
            catch (Exception exc)
            {
                // Encryption failures are logged and rethrown as is, unlike decryption, which throws
                // DecryptException.
                this.log?.Error(ConfigEncrypterLogMessages.SomethingUnexpectedHappenedWhileEncryptingNode(
                    e.Name.LocalName,
                    type),
                    exc);
                throw;
            }

            #region Helper_Methods

            // The protectedAttribute it removes is the marker captured from the enclosing method.
            void ReplaceWithEncryptedValue(XElement element, string encryptedValue)
            {
                // A parentless element with children cannot be swapped out. Its children are
                // cleared, the configuration child is put back so the providers stay readable, and
                // the ciphertext goes into a dedicated first child that GetValueToDecrypt looks
                // for.
                if (element.Parent == null && element.HasElements)
                {
                    var encryptionConfigElement = element.Element(Constants.EasyConfigXmlRoot);
                    element.RemoveNodes();
                    if (encryptionConfigElement != null)
                    {
                        element.Add(encryptionConfigElement);
                    }

                    element.AddFirst(new XElement(Constants.EncryptedValueElementXmlName, encryptedValue));
                }
                else
                {
                    // Setting Value replaces all child nodes with a single text node.
                    element.Value = encryptedValue;
                }

                // Swaps the marker for the encrypted attribute with the same type value, which is
                // what decryption looks for.
                element.SetAttributeValue(Constants.EncryptAttributeXmlName, protectedAttribute.Value);
                protectedAttribute.Remove();
            }

            #endregion Helper_Methods
        }

        /// <summary>
        /// Returns the plaintext element, or null when e is unencrypted or empty, is a Sec2 element
        /// skipped under forceDecryptingVault, or is a vault element with no providers; only a
        /// non-null result means the tree changed.
        /// </summary>
        private XElement DecryptElementReference(XElement e, bool forceDecryptingVault, Dictionary<string, VaultKeyProviderEncrypter> encryptionProviders)
        {
            var protectedAttribute = e.Attribute(Constants.EncryptAttributeXmlName);
            var type = protectedAttribute?.Value;
            if (string.IsNullOrWhiteSpace(type) || string.IsNullOrWhiteSpace(e.Value))
            {
                return null;
            }

            XElement decryptedRefference = null;
            try
            {
                if (type.Equals(Constants.EncryptionType.EncryptSec2))
                {
                    // With forceDecryptingVault set, Sec2 elements stay encrypted; the warning is
                    // written only when there are no providers at all.
                    if (forceDecryptingVault)
                    {
                        if (encryptionProviders == null)
                        {
                            this.log?.Warn(ConfigEncrypterLogMessages.Sec2EncryptedElementFoundDecryptionNotAllowed(e.Name.LocalName));
                        }
                        return null;
                    }

                    try
                    {
                        var decryptedSec2Value = SymmetricStringEncryption.DecryptSec2Password(GetValueToDecrypt());
                        // The ciphertext normally holds a whole serialised element; if it does not
                        // parse, a copy of e keeps its name and attributes, takes the plain text
                        // as its value and gets its marker back.
                        try
                        {
                            decryptedRefference = XElement.Parse(decryptedSec2Value);
                        }
                        catch (XmlException)
                        {
                            decryptedRefference = new XElement(e)
                            {
                                Value = decryptedSec2Value
                            };
                            RemoveEncryptAttribute(decryptedRefference);
                        }

                        CleanAfterDecryption(false);
                    }
                    catch (Exception)
                    {
                        // Any Sec2 failure, including in the tree update, becomes a
                        // DecryptException naming the node and its encrypted value; the original
                        // exception is not attached.
                        throw new DecryptException(
                        ConfigEncrypterLogMessages.ProblemOnDecryptingSec2Value(
                            e.Name.LocalName,
                            e.Value));
                    }
                }
                else
                {
                    // With no providers, vault elements are skipped and null is returned, leaving
                    // them encrypted.
                    if (encryptionProviders?.Count > 0)
                    {
                        var encryptionProviderForThisElement = encryptionProviders.FirstOrDefault(ep => ep.Key.Equals(type)).Value;
                        if (encryptionProviderForThisElement == null)
                        {
                            throw new DecryptException(
                                ConfigEncrypterLogMessages.NoEncryptionProviderConfigCanBeFoundForKey(
                                    type,
                                    e.Name.LocalName,
                                    e.Value));
                        }

                        // The plaintext must be XML, because encryption serialised the whole
                        // element; a missing key attribute passes null.
                        decryptedRefference = XElement.Parse(encryptionProviderForThisElement.Decrypt(
                            GetValueToDecrypt(),
                            e.Attribute(Constants.KeyAttributeXmlName)?.Value));

                        CleanAfterDecryption(true);
                    }
                }
            }
            catch (DecryptException)
            {
                // Rethrown unchanged rather than wrapped by the handler below.
                throw;
            }
            catch (Exception exc)
            {
                // Other failures are wrapped with the node name, type and encrypted value, and
                // keep the cause as the inner exception.
                throw new DecryptException(
                     ConfigEncrypterLogMessages.SomethingUnexpectedHappenedWhileDecryptingNode(
                        e.Name.LocalName,
                        type,
                        e.Value),
                    exc);
            }

            return decryptedRefference;

            #region Helper_Methods

            // Puts the plaintext into the tree: a parentless element cannot be replaced, so e
            // itself is rebuilt, while any other element is swapped for the decrypted one.
            void CleanAfterDecryption(bool clearKeyAttribute)
            {
                if (clearKeyAttribute)
                {
                    e.Attribute(Constants.KeyAttributeXmlName)?.Remove();
                }

                if (e.Parent == null)
                {
                    // The encrypted attribute becomes the marker again, so a later Encrypt call
                    // picks the element up.
                    RemoveEncryptAttribute(e);
                    if (e.HasElements)
                    {
                        // This is the child form written at encryption: RemoveAll drops every
                        // attribute and child, then the decrypted element's attributes (including
                        // the marker it was serialised with) and child elements are copied onto e.
                        e.RemoveAll();
                        foreach (var attribute in decryptedRefference.Attributes())
                        {
                            if (attribute != null)
                            {
                                e.SetAttributeValue(attribute.Name.LocalName, attribute.Value);
                            }
                        }

                        foreach (var child in decryptedRefference.Elements())
                        {
                            e.Add(child);
                        }
                    }
                    else
                    {
                        // In the text-only form only the text is copied, so e keeps its own
                        // attributes.
                        e.Value = decryptedRefference.Value;
                    }
                }
                else
                {
                    e.AddAfterSelf(decryptedRefference);
                    e.Remove();
                }
            }

            // Parentless elements keep their ciphertext in the dedicated child, beside the
            // configuration element whose text e.Value would otherwise mix in; other elements hold
            // it as their own text.
            string GetValueToDecrypt()
            {
                var encryptedValueNode = e.Element(Constants.EncryptedValueElementXmlName);
                if (encryptedValueNode == null)
                {
                    return e.Value;
                }
                else
                {
                    return encryptedValueNode.Value;
                }
            }

            #endregion Helper_Methods
        }

        /// <summary>
        /// Maps each vault definition's Id to a new encrypter; definitions of other types are
        /// ignored, and a tree without configuration yields an empty map.
        /// </summary>
        private Dictionary<string, VaultKeyProviderEncrypter> GetEncryptionProvidersFromEncrtyptionConfigForRootElement(XElement root)
        {
            // The Lazy wrappers defer creating the utilities until the parser first uses them.
            var xmlUtilites = new Lazy<IXmlUtilities>(() => new XmlUtils());
            var elementParser = new Lazy<IXElementParser>(() => new ParseXElement(new StringParser()));
            var encryptionConfig = new EncryptionConfigurationXmlParser(xmlUtilites, elementParser)
                .GetEncryptionConfigFromXml(root);

            var encryptionProviders = new Dictionary<string, VaultKeyProviderEncrypter>();
            var vaultConfigs = encryptionConfig?.EncryptionProviderConfigs
                ?.OfType<VaultEncryptionProviderConfig>();
            if (vaultConfigs != null)
            {
                foreach (var vaultConfig in vaultConfigs)
                {
                    encryptionProviders.Add(
                        vaultConfig.Id,
                        GetVaultEncryptionProvider(vaultConfig));
                }
            }

            return encryptionProviders;
        }

        /// <summary>
        /// Copies the connection string, active keys, key-state check interval and cache capacity
        /// from the definition into a new encrypter.
        /// </summary>
        private VaultKeyProviderEncrypter GetVaultEncryptionProvider(VaultEncryptionProviderConfig config)
        {
            return new VaultKeyProviderEncrypter(
                config.ConnectionString,
                config.ActiveEncryptionKeys,
                config.CheckKeyStateAfterMinutes,
                config.KeyCacheCapacity);
        }

        /// <summary>
        /// The static wrappers all run on the shared instance.
        /// </summary>
        public static XDocument DecryptDocument(XDocument document)
        {
            var decryptedRoot = GetSingleton().Decrypt(document?.Root);
            var decryptedDocument = new XDocument(decryptedRoot);
            return decryptedDocument;
        }

        /// <summary>
        /// The Xml overloads convert to LINQ to XML and back, so they return new objects and leave
        /// the argument unchanged.
        /// </summary>
        public static XmlDocument DecryptDocument(XmlDocument element)
        {
            var document = XElement.Load(new XmlNodeReader(element));
            var decryptedDocument = GetSingleton().Decrypt(document);
            var decryptedElement = new XmlDocument();
            decryptedElement.Load(decryptedDocument.CreateReader());
            return decryptedElement;
        }

        public static XElement DecryptElement(XElement element)
        {
            return GetSingleton().Decrypt(element);
        }

        public static XmlElement DecryptElement(XmlElement element)
        {
            var xElement = XElement.Parse(element.OuterXml);
            var decryptedXElement = DecryptElement(xElement);
            // The result belongs to a fresh XmlDocument, so it must be imported before being
            // inserted into another document.
            return new XmlDocument().ReadNode(decryptedXElement.CreateReader()) as XmlElement;
        }

        /// <summary>
        /// Loads the root from a file path or URI, then decrypts it.
        /// </summary>
        public static XElement LoadFileAndDecrypt(string uri)
        {
            return GetSingleton().Decrypt(XElement.Load(uri));
        }

        public static XDocument EncryptDocument(XDocument document)
        {
            var decryptedRoot = GetSingleton().Encrypt(document?.Root);
            var decryptedDocument = new XDocument(decryptedRoot);
            return decryptedDocument;
        }

        public static XmlDocument EncryptDocument(XmlDocument element)
        {
            var document = XElement.Load(new XmlNodeReader(element));
            var encryptedDocument = GetSingleton().Encrypt(document);
            var encryptedElement = new XmlDocument();
            encryptedElement.Load(encryptedDocument.CreateReader());
            return encryptedElement;
        }

        public static XElement EncryptElement(XElement element)
        {
            return GetSingleton().Encrypt(element);
        }

        public static XmlElement EncryptElement(XmlElement element)
        {
            var xElement = XElement.Parse(element.OuterXml);
            var encryptedXElement = EncryptElement(xElement);
            return new XmlDocument().ReadNode(encryptedXElement.CreateReader()) as XmlElement;
        }

        public static XElement LoadFileAndEncrypt(string uri)
        {
            return GetSingleton().Encrypt(XElement.Load(uri));
        }

        /// <summary>
        /// Reverses the attribute swap made at encryption by moving the encrypted attribute's value
        /// to the marker attribute; nothing happens when it is absent.
        /// </summary>
        internal static void RemoveEncryptAttribute(XElement e)
        {
            var legacyAttribute = e.Attribute(Constants.EncryptAttributeXmlName);
            if (legacyAttribute != null)
            {
                e.SetAttributeValue(Constants.EncryptAttributeXmlNameValue, legacyAttribute.Value);
                legacyAttribute.Remove();
            }
        }

        /// <summary>
        /// Includes root itself, so a marked root is encrypted as a whole.
        /// </summary>
        private static IEnumerable<XElement> FilterElementsForEncryptionInRootElement(XElement root)
        {
            return root.DescendantsAndSelf()
                .Where(d => d.Attribute(Constants.EncryptAttributeXmlNameValue) != null);
        }

        /// <summary>
        /// allElements decides whether root itself is included; a match needs a non-blank encrypted
        /// attribute and non-blank text, the same test that makes DecryptElementReference return
        /// null.
        /// </summary>
        private static IEnumerable<XElement> FilterElementsForDecryptionInRootElement(XElement root, bool allElements)
        {
            return (allElements ? root.DescendantsAndSelf() : root.Descendants())
                .Where(d => !string.IsNullOrWhiteSpace(d.Attribute(Constants.EncryptAttributeXmlName)?.Value)
                    && !string.IsNullOrWhiteSpace(d.Value));
        }
    }
}
