/*
 * Declares the version 3 contract a signing plugin implements on top of IBaseGenericSigningPlugin,
 * with every member returning a Task. It covers setup and meta information, sender and
 * configuration fields and their validation, translated error messages, interactive prepare and
 * sign, session-based signing, and automatic e-sealing. PrepareAsync, GetAuthenticationStatus and
 * PrepareAutomaticAsync all take a PrepareInformation, while each sign method takes a
 * SignInformation.
 */
using quatevio.Plugin.GenericSigning.Types.Common;
using quatevio.Plugin.GenericSigning.Types.v3.Types;
using quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields;
using quatevio.Plugin.GenericSigning.Types.v3.Types.PrepareResult;
using quatevio.Plugin.GenericSigning.Types.v3.Types.PrepareResult.Automatic;
using quatevio.Plugin.GenericSigning.Types.v3.Types.SignResult;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace quatevio.Plugin.GenericSigning.Types.v3
{
    public interface IGenericSigningPlugin : IBaseGenericSigningPlugin
    {
        Task<ValidationResult> InitAsync(Dictionary<string, string> initParameters);

        Task<MetaInformation> GetMetaInformationAsync();

        Task<DataFieldsForPluginConfiguration> GetDataFieldsForPluginConfigurationAsync();

        Task<DataFieldsForSender> GetDataFieldsForSenderAsync();

        Task<ValidationResult> ValidateSenderDataFieldValuesAsync(Dictionary<string, string> dataFieldValues);

        Task<TranslatedErrorMessage> GetErrorMessageAsync(string errorCode, Exception exception, string languageCode, string fallbackLanguageCode);

        Task<BasePrepareResult> PrepareAsync(PrepareInformation prepareInformation);

        Task<AuthenticationStatusResult> GetAuthenticationStatus(PrepareInformation prepareInformation);

        Task<SignResult> SignAsync(SignInformation signInformation);

        /// <summary>
        /// The returned string is the key that SignInSessionAsync and CloseSigningSessionAsync take
        /// as their sessionKey.
        /// </summary>
        Task<string> OpenSigningSessionAsync(Dictionary<string, string> additionalPluginInformation);

        Task<SignResult> SignInSessionAsync(SignInformation signInformation, string sessionKey);

        Task CloseSigningSessionAsync(string sessionKey, Dictionary<string, string> additionalPluginInformation);

        /// <summary>
        /// Automatic e-sealing has its own configuration fields, validation, prepare result and
        /// sign result, separate from the interactive members.
        /// </summary>
        Task<DataFieldsForAutomaticESealingConfiguration> GetDataFieldsForAutomaticESealingConfigurationAsync();

        Task<ValidationResult> ValidateAutomaticESealingConfigurationDataFieldValuesAsync(Dictionary<string, string> dataFieldValues);

        Task<BaseAutomaticPrepareResult> PrepareAutomaticAsync(PrepareInformation prepareInformation);

        Task<AutomaticSignResult> SignAutomaticAsync(SignInformation signInformation);
    }
}
