/*
 * Fetches AES-256 keys from the Vault Transit engine, using token authentication, by exporting
 * encryption keys and turning each exported version into a KeyDescriptor whose identifier is
 * "version@name". Lookups by name and by identifier both go through the private
 * GetLatestVersion(name, version), where a negative version requests "latest". IsValid parses an
 * identifier and compares its version with the latest exported one. The async Vault call is run on
 * the thread pool and blocked on, so every public member is synchronous.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using VaultSharp.V1.SecretsEngines.Transit;
using quateza.Sdk.Encryption.KeyProvider;
using quateza.Sdk.Encryption.Encrypters;
using VaultSharp;
using VaultSharp.V1.AuthMethods.Token;
using VaultSharp.V1.Commons;

namespace quateza.Sdk.Encryption.Vault
{
    public class VaultKeyProvider : IKeyProvider
    {
        private readonly IVaultClient _vaultClient;

        public VaultKeyProvider(string connectionString)
        {
            var vaultConnectionParameters = new VaultConnectionString(connectionString);

            var tokenAuthMethodInfo = new TokenAuthMethodInfo(vaultConnectionParameters.TokenAuthentication);
            var vaultClientSettings = new VaultClientSettings(vaultConnectionParameters.BaseUrl, tokenAuthMethodInfo);

            _vaultClient = new VaultClient(vaultClientSettings);
        }

        private KeyDescriptor[] GetKeyDescriptors(Secret<ExportedKeyInfo> secret)
        {
            // Each entry in the exported key map becomes one descriptor, with the entry key taken
            // as the version. For example, entry "3" of key "orders" gives the identifier
            // "3@orders". The value is read as base64 text.
            return secret.Data.Keys.Select((kvp) => new KeyDescriptor()
            {
                Algorithm = EncryptionAlgorithms.Aes256,
                Identifier = kvp.Key + "@" + secret.Data.Name,
                Key = Convert.FromBase64String(kvp.Value.ToString())
            }).ToArray();
        }

        public KeyDescriptor GetLatestVersion(string name)
        {
            return GetLatestVersion(name, -1);
        }

        private (int version, string name) GetVersionAndKeyName(string keyIdentifier)
        {
            try
            {
                // The identifier must split into exactly two parts: "3@orders" gives version 3 and
                // name "orders", while "orders" or "1@a@b" fail. Any failure, including a
                // non-numeric version, is rewrapped with the identifier in the message.
                var splittedIdentifier = keyIdentifier.Split(new string[] { "@" }, StringSplitOptions.None);
                if (splittedIdentifier.Length != 2)
                    throw new ApplicationException("Identfier has wrong format.");

                return (version: int.Parse(splittedIdentifier[0]), name: splittedIdentifier[1]);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Unable to read version info from identifier '" + keyIdentifier + "'.", ex);
            }
        }

        public KeyDescriptor GetByIdentifier(string identifier)
        {
            var versionAndKeyName = GetVersionAndKeyName(identifier);
            return GetLatestVersion(versionAndKeyName.name, versionAndKeyName.version);
        }

        private KeyDescriptor GetLatestVersion(string name, int version)
        {
#pragma warning disable AsyncFixer02
            // A negative version is sent as "latest", and any other version as invariant-culture
            // text. Blocking on Result wraps failures in an AggregateException.
            var task = Task.Run(async () => await _vaultClient.V1.Secrets.Transit.ExportKeyAsync(TransitKeyCategory.encryption_key, name, version < 0 ? "latest" : version.ToString(System.Globalization.CultureInfo.InvariantCulture), null));
            var result = task.Result;
#pragma warning restore AsyncFixer02

            var responses = GetKeyDescriptors(result);
            // A version-specific or "latest" export must yield exactly one key version; anything
            // else is rejected here.
            if (responses.Length != 1)
                throw new ApplicationException("Expected exactly 1 Key.");

            return responses.First();
        }

        public bool IsValid(string identifier)
        {
            var versionAndKeyName = GetVersionAndKeyName(identifier);
            // This makes a Vault call on every check. Older versions of the same key report false,
            // even though GetByIdentifier can still fetch them.
            var latest = GetVersionAndKeyName(GetLatestVersion(versionAndKeyName.name).Identifier);

            return (versionAndKeyName.version == latest.version);
        }
    }
}
