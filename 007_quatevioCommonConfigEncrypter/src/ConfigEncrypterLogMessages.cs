/*
 * Builds the structured log messages used by the encrypter and its configuration parsing. Each
 * factory creates a message named after itself and attaches the given values under shared property
 * keys. Log output and exceptions therefore carry the node name, provider key or type, and
 * encrypted value as separate fields rather than as text.
 */
namespace quatevio.Common.ConfigEncrypter
{
    using quatevio.Sdk.Log4Net;

    public class ConfigEncrypterLogMessages : ImmutableQuatevioLogMessage
    {
        /// <summary>
        /// Property keys shared by every message here; each key is named after its field.
        /// </summary>
        public class EncryptionLogPropertyKeys : QuatevioLogPropertyKey
        {
            public static QuatevioLogPropertyKey EncryptionType = QuatevioLogPropertyKey.Create(nameof(EncryptionType));
            public static QuatevioLogPropertyKey EncryptionProviderKey = QuatevioLogPropertyKey.Create(nameof(EncryptionProviderKey));
            public static QuatevioLogPropertyKey NodeName = QuatevioLogPropertyKey.Create(nameof(NodeName));
            public static QuatevioLogPropertyKey EncryptedValue = QuatevioLogPropertyKey.Create(nameof(EncryptedValue));
        }

        /// <summary>
        /// Receives the ProviderType attribute value, which is null when that attribute is missing.
        /// </summary>
        public static QuatevioLogMessage EncryptionTypeNotSupported(string type)
        {
            return Create(
                nameof(EncryptionTypeNotSupported),
                (EncryptionLogPropertyKeys.EncryptionType, type));
        }

        /// <summary>
        /// Carries the node's still-encrypted value.
        /// </summary>
        public static QuatevioLogMessage ProblemOnDecryptingSec2Value(
            string nodeName,
            string encryptedValue)
        {
            return Create(
                nameof(ProblemOnDecryptingSec2Value),
                (EncryptionLogPropertyKeys.NodeName, nodeName),
                (EncryptionLogPropertyKeys.EncryptedValue, encryptedValue));
        }

        /// <summary>
        /// Properties without arguments create a new message on each read.
        /// </summary>
        public static QuatevioLogMessage DuplicateEncryptionProviderIdsNotAllowed
            => Create(nameof(DuplicateEncryptionProviderIdsNotAllowed));

        public static QuatevioLogMessage OneActiveEncryptionKeysRequired
            => Create(nameof(OneActiveEncryptionKeysRequired));

        /// <summary>
        /// ConfigEncrypter passes the element's type attribute as encryptionProviderKey.
        /// </summary>
        public static QuatevioLogMessage SomethingUnexpectedHappenedWhileEncryptingNode(
            string nodeName,
            string encryptionProviderKey)
        {
            return Create(
                nameof(SomethingUnexpectedHappenedWhileEncryptingNode),
                (EncryptionLogPropertyKeys.NodeName, nodeName),
                (EncryptionLogPropertyKeys.EncryptionProviderKey, encryptionProviderKey));
        }

        public static QuatevioLogMessage Sec2EncryptedElementFoundDecryptionNotAllowed(string nodeName)
        {
            return Create(
                nameof(Sec2EncryptedElementFoundDecryptionNotAllowed),
                (EncryptionLogPropertyKeys.NodeName, nodeName));
        }

        public static QuatevioLogMessage DecryptionDidNotWork(string key, string nodeName, string encryptedValue)
        {
            return Create(
                nameof(DecryptionDidNotWork),
                (EncryptionLogPropertyKeys.EncryptionProviderKey, key),
                (EncryptionLogPropertyKeys.NodeName, nodeName),
                (EncryptionLogPropertyKeys.EncryptedValue, encryptedValue));
        }

        /// <summary>
        /// During encryption ConfigEncrypter passes an empty encryptedValue, because the element is
        /// still plaintext at that point.
        /// </summary>
        public static QuatevioLogMessage NoEncryptionProviderConfigCanBeFoundForKey(
            string key,
            string nodeName,
            string encryptedValue)
        {
            return Create(
                nameof(NoEncryptionProviderConfigCanBeFoundForKey),
                (EncryptionLogPropertyKeys.EncryptionProviderKey, key),
                (EncryptionLogPropertyKeys.NodeName, nodeName),
                (EncryptionLogPropertyKeys.EncryptedValue, encryptedValue));
        }

        /// <summary>
        /// Used when an unexpected exception is wrapped during decryption.
        /// </summary>
        public static QuatevioLogMessage SomethingUnexpectedHappenedWhileDecryptingNode(
            string nodeName,
            string encryptionProviderKey,
            string encryptedValue)
        {
            return Create(
                nameof(SomethingUnexpectedHappenedWhileDecryptingNode),
                (EncryptionLogPropertyKeys.NodeName, nodeName),
                (EncryptionLogPropertyKeys.EncryptionProviderKey, encryptionProviderKey),
                (EncryptionLogPropertyKeys.EncryptedValue, encryptedValue));
        }
    }
}
