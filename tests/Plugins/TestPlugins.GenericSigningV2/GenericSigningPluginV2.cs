using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using quatevio.Plugin.GenericSigning.Types.v2;
using quatevio.Plugin.GenericSigning.Types.v2.Types;
using quatevio.Plugin.GenericSigning.Types.v2.Types.Cms;

namespace TestPlugins
{
    // Test plugin (contract v2) standing in for a CMS signing provider: prepares CMS signing and
    // answers every other call with an empty result.
    public class GenericSigningPluginV2 : IGenericSigningPlugin
    {
        private static Task<T> R<T>(T value) => Task.FromResult(value);

        public Task<ValidationResult> InitAsync(Dictionary<string, string> initParameters) => R(new ValidationResult { Status = ValidationResult.ValidationStatus.Ok });
        public Task<MetaInformation> GetMetaInformationAsync() => R(new MetaInformation { Version = "2.0", AllowUserSigning = true });
        public Task<DataFieldsForPluginConfiguration> GetDataFieldsForPluginConfigurationAsync() => R(new DataFieldsForPluginConfiguration());
        public Task<DataFieldsForSender> GetDataFieldsForSenderAsync() => R(new DataFieldsForSender());
        public Task<ValidationResult> ValidateSenderDataFieldValuesAsync(Dictionary<string, string> dataFieldValues) => InitAsync(dataFieldValues);
        public Task<TranslatedErrorMessage> GetErrorMessageAsync(string errorCode, Exception exception, string languageCode, string fallbackLanguageCode) => R(new TranslatedErrorMessage { Message = errorCode });
        public Task<BasePrepareResult> PrepareAsync(PrepareInformation prepareInformation) => R<BasePrepareResult>(new CmsPrepareResult { CertificateCommonName = "Test Signer" });
        public Task<AuthenticationStatusResult> GetAuthenticationStatus(PrepareInformation prepareInformation) => R(new AuthenticationStatusResult());
        public Task<SignResult> SignAsync(SignInformation signInformation) => R(new SignResult { Signature = signInformation.DocumentHash });
        public Task<string> OpenSigningSessionAsync(Dictionary<string, string> additionalPluginInformation) => R("session");
        public Task<SignResult> SignInSessionAsync(SignInformation signInformation, string sessionKey) => SignAsync(signInformation);
        public Task CloseSigningSessionAsync(string sessionKey, Dictionary<string, string> additionalPluginInformation) => R(0);
        public Task<DataFieldsForAutomaticESealingConfiguration> GetDataFieldsForAutomaticESealingConfigurationAsync() => R(new DataFieldsForAutomaticESealingConfiguration());
        public Task<ValidationResult> ValidateAutomaticESealingConfigurationDataFieldValuesAsync(Dictionary<string, string> dataFieldValues) => InitAsync(dataFieldValues);
        public Task<BaseAutomaticPrepareResult> PrepareAutomaticAsync(PrepareInformation prepareInformation) => R<BaseAutomaticPrepareResult>(new CmsAutomaticPrepareResult());
        public Task<AutomaticSignResult> SignAutomaticAsync(SignInformation signInformation) => R(new AutomaticSignResult { Signature = signInformation.DocumentHash });
    }
}
