using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using quatevio.Plugin.GenericSigning.Types.v1;
using quatevio.Plugin.GenericSigning.Types.v1.Types;
using quatevio.Plugin.GenericSigning.Types.v1.Types.DataFields;

namespace TestPlugins
{
    // Test plugin standing in for a remote-signing provider (contract v1): signs the document hash
    // with its own RSA key and hands out the public key as its certificate; the user confirms at
    // once, so the authentication status is always Success.
    public class GenericSigningPluginV1 : IGenericSigningPlugin
    {
        private readonly RSACryptoServiceProvider _key = new RSACryptoServiceProvider(1024);
        private readonly HashSet<string> _sessions = new HashSet<string>();

        private static ValidationResult Valid(bool ok, string key = null) => new ValidationResult
        {
            Status = ok ? ValidationResult.ValidationStatus.Ok : ValidationResult.ValidationStatus.Failed,
            ValidationErrorInfo = ok ? null : new ErrorInfo { ErrorCode = "MissingValue", DataFieldKey = key }
        };

        private byte[] Sign(byte[] hash) => _key.SignHash(hash, CryptoConfig.MapNameToOID("SHA256"));

        public Task<ValidationResult> InitAsync(Dictionary<string, string> initParameters) => Task.FromResult(Valid(initParameters.ContainsKey("ApiKey"), "ApiKey"));

        public Task<MetaInformation> GetMetaInformationAsync() => Task.FromResult(new MetaInformation
        {
            Version = "1.0", AllowUserSigning = true, AllowBatchUserSigning = true, AllowAutomaticSigning = true,
            SupportedHashAlgorithms = { HashAlgorithms.Sha256 }
        });

        public Task<DataFieldsForPluginConfiguration> GetDataFieldsForPluginConfigurationAsync() => Task.FromResult(new DataFieldsForPluginConfiguration
        {
            ConfigurationDataFields = { new ConfigurationDataField { Key = "ApiKey", Type = AbstractDataField.DataFieldType.Password } }
        });

        public Task<DataFieldsForSender> GetDataFieldsForSenderAsync() => Task.FromResult(new DataFieldsForSender
        {
            SenderDataFields = { new SenderDataField { Key = "Phone", Type = AbstractDataField.DataFieldType.PhoneNumber, Required = true } }
        });

        public Task<ValidationResult> ValidateSenderDataFieldValuesAsync(Dictionary<string, string> dataFieldValues) => Task.FromResult(Valid(dataFieldValues.ContainsKey("Phone"), "Phone"));

        public Task<TranslatedErrorMessage> GetErrorMessageAsync(string errorCode, Exception exception, string languageCode, string fallbackLanguageCode) =>
            Task.FromResult(new TranslatedErrorMessage { LanguageCode = languageCode ?? fallbackLanguageCode, Message = errorCode + ": " + exception?.Message });

        public Task<PrepareResult> PrepareAsync(PrepareInformation prepareInformation) => Task.FromResult(new PrepareResult
        {
            Certificate = _key.ExportCspBlob(false), NextAction = NextAction.CallPluginSign
        });

        public Task<AuthenticationStatusResult> GetAuthenticationStatus(PrepareInformation prepareInformation) =>
            Task.FromResult(new AuthenticationStatusResult { AuthenticationStatus = AuthenticationStatus.Success });

        public Task<SignResult> SignAsync(SignInformation signInformation) =>
            Task.FromResult(new SignResult { Signature = Sign(signInformation.DocumentHash), SignStatus = SignStatus.Finished });

        public Task<string> OpenSigningSessionAsync(Dictionary<string, string> additionalPluginInformation)
        {
            string key = Guid.NewGuid().ToString();
            _sessions.Add(key);
            return Task.FromResult(key);
        }

        public Task<SignResult> SignInSessionAsync(SignInformation signInformation, string sessionKey) => _sessions.Contains(sessionKey)
            ? SignAsync(signInformation)
            : throw new GenericSigningPluginException("InvalidSession", "no open session " + sessionKey);

        public Task CloseSigningSessionAsync(string sessionKey, Dictionary<string, string> additionalPluginInformation) => Task.Run(() => _sessions.Remove(sessionKey));

        public Task<DataFieldsForAutomaticESealingConfiguration> GetDataFieldsForAutomaticESealingConfigurationAsync() => Task.FromResult(new DataFieldsForAutomaticESealingConfiguration
        {
            ConfigurationDataFields = { new ConfigurationDataField { Key = "SealName", Type = AbstractDataField.DataFieldType.Text } }
        });

        public Task<ValidationResult> ValidateAutomaticESealingConfigurationDataFieldValuesAsync(Dictionary<string, string> dataFieldValues) => Task.FromResult(Valid(dataFieldValues.ContainsKey("SealName"), "SealName"));

        public Task<AutomaticPrepareResult> PrepareAutomaticAsync(PrepareInformation prepareInformation) =>
            Task.FromResult(new AutomaticPrepareResult { Certificate = _key.ExportCspBlob(false) });

        public Task<AutomaticSignResult> SignAutomaticAsync(SignInformation signInformation) =>
            Task.FromResult(new AutomaticSignResult { Signature = Sign(signInformation.DocumentHash) });
    }
}
