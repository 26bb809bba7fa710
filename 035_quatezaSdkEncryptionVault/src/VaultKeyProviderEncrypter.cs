/*
 * Builds a KeyProviderEncrypter that gets its keys from a VaultKeyProvider, and passes the key
 * names, check interval and cache capacity straight to the base constructor.
 */
using System.Collections.Generic;
using quateza.Sdk.Encryption.Encrypters;
using quateza.Sdk.Encryption.KeyProvider;

namespace quateza.Sdk.Encryption.Vault
{
  public class VaultKeyProviderEncrypter : KeyProviderEncrypter
  {
    public VaultKeyProviderEncrypter(string connectionString, ICollection<string> encryptionKeyNames, int keyCheckIntervalInMinutes, int keyCacheCapacity) : base(CreateKeyProvider(connectionString), encryptionKeyNames, keyCheckIntervalInMinutes, keyCacheCapacity)
    {
    }

    /// <summary>
    /// Static because it runs in the base constructor call, before any instance exists.
    /// </summary>
    private static IKeyProvider CreateKeyProvider(string connectionString)
    {
      return new VaultKeyProvider(connectionString);
    }
  }
}
