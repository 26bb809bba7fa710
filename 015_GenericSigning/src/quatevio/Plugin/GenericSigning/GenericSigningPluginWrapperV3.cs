/*
 * Forwards each call of the version 3 signing plugin interface to the wrapped plugin, passing the
 * call's arguments unchanged and returning the plugin's result. Each method gets a member name at
 * call time by passing a fixed number to MethodNameLookup.GetString. It then hands that name and
 * its arguments to InvokeAsync, or to Invoke when closing a session. The class keeps no state of
 * its own and enforces no call order between methods. Every await uses ConfigureAwait(false), so
 * continuations do not resume on the caller's synchronization context.
 */
using quatevio.Plugin.GenericSigning.Types.Common;
using quatevio.Plugin.GenericSigning.Types.v3;
using quatevio.Plugin.GenericSigning.Types.v3.Types;
using quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields;
using quatevio.Plugin.GenericSigning.Types.v3.Types.PrepareResult;
using quatevio.Plugin.GenericSigning.Types.v3.Types.PrepareResult.Automatic;
using quatevio.Plugin.GenericSigning.Types.v3.Types.SignResult;
using quatevio.Plugin.Internal;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace quatevio.Plugin.GenericSigning
{
    /// <summary>
    /// Wraps a plugin type loaded by assembly and type name and forwards each interface call to it
    /// through InvokeAsync, using the method name returned by MethodNameLookup.GetString for the given
    /// number. Each number has to stay paired with its own method, because a mismatch would send
    /// the call to a different plugin member.
    /// </summary>
    public class GenericSigningPluginWrapperV3 : AbstractPluginWrapper<IGenericSigningPluginInternalV3>, IGenericSigningPluginInternalV3
    {
        /// <summary>
        /// Both names go straight to the base constructor, and this class does no checking of its
        /// own on them.
        /// </summary>
        public GenericSigningPluginWrapperV3(string assemblyName, string typeName)
            : base(assemblyName, typeName)
        {
        }

        /// <summary>
        /// The dictionary is forwarded as a single argument without inspection, so a null or empty
        /// dictionary reaches the plugin as it is.
        /// </summary>
        public async Task<ValidationResult> InitAsync(Dictionary<string, string> initParameters)
        {
            return await InvokeAsync<ValidationResult>(MethodNameLookup.GetString(371928788), initParameters)
                .ConfigureAwait(false);
        }

        public async Task<MetaInformation> GetMetaInformationAsync()
        {
            // Calls without parameters pass only the looked-up name, so the plugin member is
            // invoked with no arguments.
            return await InvokeAsync<MetaInformation>(MethodNameLookup.GetString(371928886))
                .ConfigureAwait(false);
        }

        public async Task<DataFieldsForPluginConfiguration> GetDataFieldsForPluginConfigurationAsync()
        {
            return await InvokeAsync<DataFieldsForPluginConfiguration>(MethodNameLookup.GetString(371929002))
                .ConfigureAwait(false);
        }

        public async Task<DataFieldsForSender> GetDataFieldsForSenderAsync()
        {
            return await InvokeAsync<DataFieldsForSender>(MethodNameLookup.GetString(371928955))
                .ConfigureAwait(false);
        }

        public async Task<ValidationResult> ValidateSenderDataFieldValuesAsync(Dictionary<string, string> dataFieldValues)
        {
            return await InvokeAsync<ValidationResult>(MethodNameLookup.GetString(371928628), dataFieldValues)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The four values are passed positionally in this order, so they have to keep matching the
        /// order the plugin member expects. A null exception or language code is forwarded
        /// unchanged.
        /// </summary>
        public async Task<TranslatedErrorMessage> GetErrorMessageAsync(string errorCode, Exception exception, string languageCode, string fallbackLanguageCode)
        {
            return await InvokeAsync<TranslatedErrorMessage>(MethodNameLookup.GetString(371928861), errorCode, exception, languageCode, fallbackLanguageCode)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The declared type is BasePrepareResult, and the concrete result that comes back is
        /// decided by the plugin, not by this wrapper.
        /// </summary>
        public async Task<BasePrepareResult> PrepareAsync(PrepareInformation prepareInformation)
        {
            return await InvokeAsync<BasePrepareResult>(MethodNameLookup.GetString(371928802), prepareInformation)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// This method has no Async suffix, unlike its neighbours, but it still returns an awaited
        /// task. It takes the same PrepareInformation as PrepareAsync.
        /// </summary>
        public async Task<AuthenticationStatusResult> GetAuthenticationStatus(PrepareInformation prepareInformation)
        {
            return await InvokeAsync<AuthenticationStatusResult>(MethodNameLookup.GetString(371929074), prepareInformation)
                .ConfigureAwait(false);
        }

        public async Task<SignResult> SignAsync(SignInformation signInformation)
        {
            return await InvokeAsync<SignResult>(MethodNameLookup.GetString(371928755), signInformation)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The returned string is handed back unchanged. SignInSessionAsync and
        /// CloseSigningSessionAsync each take a string sessionKey, which the caller has to supply
        /// itself.
        /// </summary>
        public async Task<string> OpenSigningSessionAsync(Dictionary<string, string> additionalPluginInformation)
        {
            return await InvokeAsync<string>(MethodNameLookup.GetString(371928772), additionalPluginInformation)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The sign information is forwarded before the session key, which matches this method's
        /// own parameter order.
        /// </summary>
        public async Task<SignResult> SignInSessionAsync(SignInformation signInformation, string sessionKey)
        {
            return await InvokeAsync<SignResult>(MethodNameLookup.GetString(371928666), signInformation, sessionKey)
                .ConfigureAwait(false);
        }

        public async Task CloseSigningSessionAsync(string sessionKey, Dictionary<string, string> additionalPluginInformation)
        {
            // Only this method requests Invoke<Task> and returns no value. The awaited Task
            // is discarded, so the session-closing call yields no result to the caller.
            await Invoke<Task>(MethodNameLookup.GetString(371929045), sessionKey, additionalPluginInformation)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The automatic e-sealing members from here on mirror the sender and prepare/sign members
        /// above, each with its own lookup number and result type.
        /// </summary>
        public async Task<DataFieldsForAutomaticESealingConfiguration> GetDataFieldsForAutomaticESealingConfigurationAsync()
        {
            return await InvokeAsync<DataFieldsForAutomaticESealingConfiguration>(MethodNameLookup.GetString(371928976))
                .ConfigureAwait(false);
        }

        public async Task<ValidationResult> ValidateAutomaticESealingConfigurationDataFieldValuesAsync(Dictionary<string, string> dataFieldValues)
        {
            return await InvokeAsync<ValidationResult>(MethodNameLookup.GetString(371928693), dataFieldValues)
                .ConfigureAwait(false);
        }

        public async Task<BaseAutomaticPrepareResult> PrepareAutomaticAsync(PrepareInformation prepareInformation)
        {
            return await InvokeAsync<BaseAutomaticPrepareResult>(MethodNameLookup.GetString(371928727), prepareInformation)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// This returns AutomaticSignResult rather than the SignResult used by SignAsync and
        /// SignInSessionAsync.
        /// </summary>
        public async Task<AutomaticSignResult> SignAutomaticAsync(SignInformation signInformation)
        {
            return await InvokeAsync<AutomaticSignResult>(MethodNameLookup.GetString(371928739), signInformation)
                .ConfigureAwait(false);
        }
    }
}
