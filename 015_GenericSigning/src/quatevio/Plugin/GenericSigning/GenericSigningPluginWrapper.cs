/*
 * Forwards every operation of the generic signing plugin interface to a plugin implementation
 * named by the assembly and type names given to the base class. Each method passes its own name as
 * a string, followed by its arguments in declaration order, to a base-class invoke helper. It then
 * awaits the typed result with ConfigureAwait(false), so resuming does not need a captured
 * synchronization context. The class declares no fields, and the only value carried between calls
 * here is the session key string.
 */
using System;
using System.Collections.Generic;
using quatevio.Plugin.GenericSigning.Types.v1.Types;
using quatevio.Plugin.Internal;
using System.Threading.Tasks;

namespace quatevio.Plugin.GenericSigning
{

    /// <summary>
    /// See <see cref="quatevio.Plugin.GenericSigning.Types.v1.IGenericSigningPlugin"/>.
    /// </summary>
    public class GenericSigningPluginWrapper : AbstractPluginWrapper<IGenericSigningPluginInternal>, IGenericSigningPluginInternal
    {

        /// <summary>
        /// Both names go straight to the base constructor, and this class itself does no checking
        /// or loading.
        /// </summary>
        public GenericSigningPluginWrapper(string assemblyName, string typeName) : base(assemblyName, typeName)
        {
        }

        public async Task<Types.v1.Types.ValidationResult> InitAsync(Dictionary<string, string> initParameters)
        {
            // The string literal is the only thing that identifies which operation runs, so it
            // must match the target method's name exactly. Renaming the method here without
            // changing the literal would not change what is invoked.
            return await InvokeAsync<Types.v1.Types.ValidationResult>("InitAsync", initParameters).ConfigureAwait(false);
        }

        public async Task<Types.v1.Types.MetaInformation> GetMetaInformationAsync()
        {
            return await InvokeAsync<Types.v1.Types.MetaInformation>("GetMetaInformationAsync").ConfigureAwait(false);
        }

        public async Task<Types.v1.Types.DataFieldsForPluginConfiguration> GetDataFieldsForPluginConfigurationAsync()
        {
            return await InvokeAsync<Types.v1.Types.DataFieldsForPluginConfiguration>("GetDataFieldsForPluginConfigurationAsync").ConfigureAwait(false);
        }

        public async Task<Types.v1.Types.DataFieldsForSender> GetDataFieldsForSenderAsync()
        {
            return await InvokeAsync<Types.v1.Types.DataFieldsForSender>("GetDataFieldsForSenderAsync").ConfigureAwait(false);
        }

        public async Task<Types.v1.Types.ValidationResult> ValidateSenderDataFieldValuesAsync(Dictionary<string, string> dataFieldValues)
        {
            return await InvokeAsync<Types.v1.Types.ValidationResult>("ValidateSenderDataFieldValuesAsync", dataFieldValues).ConfigureAwait(false);
        }

        public async Task<Types.v1.Types.TranslatedErrorMessage> GetErrorMessageAsync(string errorCode, Exception exception, string languageCode, string fallbackLanguageCode)
        {
            // The four arguments are forwarded by position, so their order must stay errorCode,
            // exception, languageCode, fallbackLanguageCode.
            return await InvokeAsync<Types.v1.Types.TranslatedErrorMessage>("GetErrorMessageAsync", errorCode, exception, languageCode, fallbackLanguageCode).ConfigureAwait(false);
        }

        public async Task<Types.v1.Types.PrepareResult> PrepareAsync(Types.v1.Types.PrepareInformation prepareInformation)
        {
            return await InvokeAsync<Types.v1.Types.PrepareResult>("PrepareAsync", prepareInformation).ConfigureAwait(false);
        }

        public async Task<Types.v1.Types.AuthenticationStatusResult> GetAuthenticationStatus(Types.v1.Types.PrepareInformation prepareInformation)
        {
            // Unlike its siblings, this method name has no Async suffix, and the literal repeats
            // it as is.
            return await InvokeAsync<Types.v1.Types.AuthenticationStatusResult>("GetAuthenticationStatus", prepareInformation).ConfigureAwait(false);
        }

        public async Task<Types.v1.Types.SignResult> SignAsync(Types.v1.Types.SignInformation signInformation)
        {
            return await InvokeAsync<Types.v1.Types.SignResult>("SignAsync", signInformation).ConfigureAwait(false);
        }

        public async Task<string> OpenSigningSessionAsync(Dictionary<string, string> additionalPluginInformation)
        {
            // Returns a plain string key, which the two session methods below take as sessionKey.
            // This wrapper does not keep the key, so whoever opens the session must hold it.
            return await InvokeAsync<string>("OpenSigningSessionAsync", additionalPluginInformation).ConfigureAwait(false);
        }

        public async Task<Types.v1.Types.SignResult> SignInSessionAsync(Types.v1.Types.SignInformation signInformation, string sessionKey)
        {
            // signInformation comes before sessionKey in the forwarded arguments, matching the
            // parameter order.
            return await InvokeAsync<Types.v1.Types.SignResult>("SignInSessionAsync", signInformation, sessionKey).ConfigureAwait(false);
        }

        public async Task CloseSigningSessionAsync(string sessionKey, Dictionary<string, string> additionalPluginInformation)
        {
            // This call goes through Invoke<Task> rather than InvokeAsync and awaits the Task the
            // target returns. The target's completion or exception surfaces here with no result
            // value.
            await Invoke<Task>("CloseSigningSessionAsync", sessionKey, additionalPluginInformation).ConfigureAwait(false);
        }

        public async Task<Types.v1.Types.DataFieldsForAutomaticESealingConfiguration> GetDataFieldsForAutomaticESealingConfigurationAsync()
        {
            return await InvokeAsync<Types.v1.Types.DataFieldsForAutomaticESealingConfiguration>("GetDataFieldsForAutomaticESealingConfigurationAsync").ConfigureAwait(false);
        }

        public async Task<Types.v1.Types.ValidationResult> ValidateAutomaticESealingConfigurationDataFieldValuesAsync(Dictionary<string, string> dataFieldValues)
        {
            return await InvokeAsync<Types.v1.Types.ValidationResult>("ValidateAutomaticESealingConfigurationDataFieldValuesAsync", dataFieldValues).ConfigureAwait(false);
        }

        public async Task<Types.v1.Types.AutomaticPrepareResult> PrepareAutomaticAsync(Types.v1.Types.PrepareInformation prepareInformation)
        {
            // The automatic variants take the same PrepareInformation and SignInformation inputs
            // but return AutomaticPrepareResult and AutomaticSignResult instead of the interactive
            // result types.
            return await InvokeAsync<Types.v1.Types.AutomaticPrepareResult>("PrepareAutomaticAsync", prepareInformation).ConfigureAwait(false);
        }

        public async Task<Types.v1.Types.AutomaticSignResult> SignAutomaticAsync(Types.v1.Types.SignInformation signInformation)
        {
            return await InvokeAsync<Types.v1.Types.AutomaticSignResult>("SignAutomaticAsync", signInformation).ConfigureAwait(false);
        }

    }

}
