using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using quatevio.Plugin.GenericSigning.Types.v3;
using quatevio.Plugin.GenericSigning.Types.v3.Types;
using quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields;
using quatevio.Plugin.GenericSigning.Types.v3.Types.Enums;
using quatevio.Plugin.GenericSigning.Types.v3.Types.PrepareResult;
using quatevio.Plugin.GenericSigning.Types.v3.Types.PrepareResult.Automatic;
using quatevio.Plugin.GenericSigning.Types.v3.Types.SignResult;

namespace TestPlugins
{
    // Test plugin (contract v3) standing in for a consent-based signing provider: prepares a
    // consent form, hands out its public key for automatic sealing and signs the document hash
    // with its own RSA key; the user confirms at once, so the authentication status is Success.
    public class GenericSigningPluginV3 : IGenericSigningPlugin
    {
        private readonly RSACryptoServiceProvider _key = new RSACryptoServiceProvider(1024);
        private readonly HashSet<string> _sessions = new HashSet<string>();

        private static Task<T> R<T>(T value) => Task.FromResult(value);

        private byte[] Sign(byte[] hash) => _key.SignHash(hash, CryptoConfig.MapNameToOID("SHA256"));

        public Task<ValidationResult> InitAsync(Dictionary<string, string> initParameters) => R(new ValidationResult { Status = ValidationResult.ValidationStatus.Ok });
        public Task<MetaInformation> GetMetaInformationAsync() => R(new MetaInformation { Version = "3.0", AllowUserSigning = true });
        public Task<DataFieldsForPluginConfiguration> GetDataFieldsForPluginConfigurationAsync() => R(new DataFieldsForPluginConfiguration());
        public Task<DataFieldsForSender> GetDataFieldsForSenderAsync() => R(new DataFieldsForSender());
        public Task<ValidationResult> ValidateSenderDataFieldValuesAsync(Dictionary<string, string> dataFieldValues) => InitAsync(dataFieldValues);
        public Task<TranslatedErrorMessage> GetErrorMessageAsync(string errorCode, Exception exception, string languageCode, string fallbackLanguageCode) => R(new TranslatedErrorMessage { Message = errorCode });
        public Task<BasePrepareResult> PrepareAsync(PrepareInformation prepareInformation) => R<BasePrepareResult>(new ConsentPrepareResult { ConsentText = "I agree", AcceptanceCheckBoxLabels = new[] { "Yes" } });
        public Task<AuthenticationStatusResult> GetAuthenticationStatus(PrepareInformation prepareInformation) => R(new AuthenticationStatusResult { AuthenticationStatus = AuthenticationStatus.Success });
        public Task<SignResult> SignAsync(SignInformation signInformation) => R(new SignResult { Signature = Sign(signInformation.DocumentHash), SignStatus = SignStatus.Finished });

        public Task<string> OpenSigningSessionAsync(Dictionary<string, string> additionalPluginInformation)
        {
            string key = Guid.NewGuid().ToString();
            _sessions.Add(key);
            return R(key);
        }

        public Task<SignResult> SignInSessionAsync(SignInformation signInformation, string sessionKey) => _sessions.Contains(sessionKey)
            ? SignAsync(signInformation)
            : throw new GenericSigningPluginException("InvalidSession", "no open session " + sessionKey);

        public Task CloseSigningSessionAsync(string sessionKey, Dictionary<string, string> additionalPluginInformation) => Task.Run(() => _sessions.Remove(sessionKey));
        public Task<DataFieldsForAutomaticESealingConfiguration> GetDataFieldsForAutomaticESealingConfigurationAsync() => R(new DataFieldsForAutomaticESealingConfiguration());
        public Task<ValidationResult> ValidateAutomaticESealingConfigurationDataFieldValuesAsync(Dictionary<string, string> dataFieldValues) => InitAsync(dataFieldValues);
        public Task<BaseAutomaticPrepareResult> PrepareAutomaticAsync(PrepareInformation prepareInformation) => R<BaseAutomaticPrepareResult>(new HashSigningAutomaticPrepareResult { Certificate = _key.ExportCspBlob(false) });
        public Task<AutomaticSignResult> SignAutomaticAsync(SignInformation signInformation) => R(new AutomaticSignResult { Signature = Sign(signInformation.DocumentHash) });
    }
}
