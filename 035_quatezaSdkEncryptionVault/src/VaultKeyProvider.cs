using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using VaultSharp;
using VaultSharp.V1.AuthMethods.Token;
using VaultSharp.V1.Commons;
using VaultSharp.V1.SecretsEngines.Transit;
using quateza.Sdk.Encryption.KeyProvider;

namespace quateza.Sdk.Encryption.Vault
{
  public class VaultKeyProvider : IKeyProvider
  {
    private const string Separator = ".";

    private readonly IVaultClient _vaultClient;

    public VaultKeyProvider(string connectionString)
    {
      var parsedConnection = new VaultConnectionString(connectionString);

      var vaultClientSettings = new VaultClientSettings(parsedConnection.BaseUrl, new TokenAuthMethodInfo(parsedConnection.TokenAuthentication));
      _vaultClient = new VaultClient(vaultClientSettings);
    }

    private KeyDescriptor[] ConvertSecretData(Secret<ExportedKeyInfo> secret)
    {
      // each exported entry is keyed by its version number, so the identifier reads version.name,
      // e.g. "3.ecc12"; IsValid parses this string back.
      return secret.Data.Keys.Select(key => new KeyDescriptor()
      {
        //Vault supports only AES256 for exportable keys, so there is not mapping, we pass to the provider in frontend the used encryption, which Vault uses for replicable keys
        Algorithm = EncryptionAlgorithms.Aes256,
        Identifier = key.Key + Separator + secret.Data.Name,
        Key = Convert.FromBase64String(key.Value.ToString()),
      }).ToArray();
    }

    public KeyDescriptor GetLatestVersion(string name)
    {
      //we want the latest version, so we request with -1
      return GetKeyDecryptor(name, -1);
    }

    private KeyIdentifier GetNameAndVersion(string identifier)
    {
      try
      {
        // a name that itself contains a dot gives more than two parts and is rejected, e.g.
        // "3.my.key".
        var nameAndVersion = identifier.Split(new[] { Separator }, StringSplitOptions.None);
        if (nameAndVersion.Length != 2)
        {
          throw new ApplicationException("Invalid format. The key name should only contains exactly one '.' and be version.name");
        }

        return new KeyIdentifier()
        {
          Version = int.Parse(nameAndVersion[0]),
          Name = nameAndVersion[1]
        };
      }
      catch (Exception ex)
      {
        // this also wraps the format exception above, so every malformed identifier ends up here
        // with the cause inside.
        throw new ApplicationException($"Could not determine key version from identifier '{identifier}'. Key identifier needs to be in <version>.<name> format.", ex);
      }
    }

    public KeyDescriptor GetByIdentifier(string identifier)
    {
      var nameAndVersion = GetNameAndVersion(identifier);

      //e.g. request key ecc12 with version 3, the requested name & version should correspond to the ecc12-3 key stored in Vault
      return GetKeyDecryptor(nameAndVersion.Name, nameAndVersion.Version);
    }

    private KeyDescriptor GetKeyDecryptor(string name, int version)
    {
      // Task.Run keeps the blocking Result off the caller's synchronization context. A negative
      // version asks for "latest", and invariant culture keeps the number parseable by
      // GetNameAndVersion. Failures arrive wrapped in AggregateException.
      var result = Task.Run(() => _vaultClient.V1.Secrets.Transit.ExportKeyAsync(TransitKeyCategory.encryption_key, name, version < 0 ? "latest" : version.ToString(CultureInfo.InvariantCulture), null, null)).Result;

      var key = ConvertSecretData(result);
      // one version is requested, so any other count means an unexpected reply.
      if (key.Length != 1)
      {
        throw new ApplicationException("We expect exactly one result from vault SecretData");
      }
      
      //there will be exactly one element
      return key.First();
    }

    public bool IsValid(string identifier)
    {
      // a malformed identifier throws here rather than returning false.
      var nameAndVersion = GetNameAndVersion(identifier);

      //get latest key version of key and validate that the provided version/name is the latest
      var version = GetNameAndVersion(GetLatestVersion(nameAndVersion.Name).Identifier);

      // only versions are compared, so an older version of the same key is reported as not valid.
      return nameAndVersion.Version == version.Version;
    }

    private sealed class KeyIdentifier
    {
      public int Version;
      public string Name;
    }
  }
}
