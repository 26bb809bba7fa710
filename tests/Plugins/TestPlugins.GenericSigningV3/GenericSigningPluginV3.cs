using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using quatevio.Plugin.GenericSigning.Types.v3;
using quatevio.Plugin.GenericSigning.Types.v3.Types;
using quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields;
using quatevio.Plugin.GenericSigning.Types.v3.Types.PrepareResult;
using quatevio.Plugin.GenericSigning.Types.v3.Types.PrepareResult.Automatic;
using quatevio.Plugin.GenericSigning.Types.v3.Types.SignResult;

namespace TestPlugins
{
    // Test plugin (contract v3) standing in for a consent-based signing provider: prepares a
    // consent form and answers every other call with an empty result.
    public class GenericSigningPluginV3 : IGenericSigningPlugin
    {
        private static Task<T> R<T>(T value) => Task.FromResult(value);

        public Task<ValidationResult> InitAsync(Dictionary<string, string> initParameters) => R(new ValidationResult { Status = ValidationResult.ValidationStatus.Ok });
        public Task<MetaInformation> GetMetaInformationAsync() => R(new MetaInformation { Version = "3.0", AllowUserSigning = true });
        public Task<DataFieldsForPluginConfiguration> GetDataFieldsForPluginConfigurationAsync() => R(new DataFieldsForPluginConfiguration());
        public Task<DataFieldsForSender> GetDataFieldsForSenderAsync() => R(new DataFieldsForSender());
        public Task<ValidationResult> ValidateSenderDataFieldValuesAsync(Dictionary<string, string> dataFieldValues) => InitAsync(dataFieldValues);
        public Task<TranslatedErrorMessage> GetErrorMessageAsync(string errorCode, Exception exception, string languageCode, string fallbackLanguageCode) => R(new TranslatedErrorMessage { Message = errorCode });
        public Task<BasePrepareResult> PrepareAsync(PrepareInformation prepareInformation) => R<BasePrepareResult>(new ConsentPrepareResult { ConsentText = "I agree", AcceptanceCheckBoxLabels = new[] { "Yes" } });
        public Task<AuthenticationStatusResult> GetAuthenticationStatus(PrepareInformation prepareInformation) => R(new AuthenticationStatusResult());
        public Task<SignResult> SignAsync(SignInformation signInformation) => R(new SignResult { Signature = signInformation.DocumentHash });
        public Task<string> OpenSigningSessionAsync(Dictionary<string, string> additionalPluginInformation) => R("session");
        public Task<SignResult> SignInSessionAsync(SignInformation signInformation, string sessionKey) => SignAsync(signInformation);
        public Task CloseSigningSessionAsync(string sessionKey, Dictionary<string, string> additionalPluginInformation) => R(0);
        public Task<DataFieldsForAutomaticESealingConfiguration> GetDataFieldsForAutomaticESealingConfigurationAsync() => R(new DataFieldsForAutomaticESealingConfiguration());
        public Task<ValidationResult> ValidateAutomaticESealingConfigurationDataFieldValuesAsync(Dictionary<string, string> dataFieldValues) => InitAsync(dataFieldValues);
        public Task<BaseAutomaticPrepareResult> PrepareAutomaticAsync(PrepareInformation prepareInformation) => R<BaseAutomaticPrepareResult>(new HashSigningAutomaticPrepareResult());
        public Task<AutomaticSignResult> SignAutomaticAsync(SignInformation signInformation) => R(new AutomaticSignResult { Signature = signInformation.DocumentHash });
    }
}
