/*
 * Builds a KeyProviderEncrypter backed by a VaultKeyProvider created from the connection string,
 * and passes the key names, check interval and cache capacity to it unchanged.
 */
using System.Collections.Generic;
using quateza.Sdk.Encryption.Encrypters;
using quateza.Sdk.Encryption.KeyProvider;

namespace quateza.Sdk.Encryption.Vault
{
    public class VaultKeyProviderEncrypter : KeyProviderEncrypter
    {
        public VaultKeyProviderEncrypter(string connectionString, ICollection<string> encryptionKeyNames, int keyCheckIntervalInMinutes, int keyCacheCapacity)
          : base(createKeyProvider(connectionString), encryptionKeyNames, keyCheckIntervalInMinutes, keyCacheCapacity)
        {
        }

        /// <summary>
        /// This is static so the base-constructor initializer can call it before the instance
        /// exists.
        /// </summary>
        private static IKeyProvider createKeyProvider(string connectionString)
        {
            return new VaultKeyProvider(connectionString);
        }
    }
}
