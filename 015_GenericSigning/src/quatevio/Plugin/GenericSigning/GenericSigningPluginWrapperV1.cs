/*
 * Adapts a signing plugin, identified by an assembly name and a type name, to the
 * IGenericSigningPluginInternalV1 interface by routing every interface method through the base
 * class's InvokeAsync or Invoke helper. Each method passes its own name via nameof, followed by
 * its arguments in declaration order, and returns the typed result the helper yields. No state is
 * kept here beyond what the base class holds. The methods cover configuration and sender data
 * fields, prepare and sign steps with their automatic variants, and signing sessions addressed by
 * a session key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using quatevio.Plugin.GenericSigning.Types.Common;
using quatevio.Plugin.GenericSigning.Types.v1;
using quatevio.Plugin.GenericSigning.Types.v1.Types;
using quatevio.Plugin.Internal;

namespace quatevio.Plugin.GenericSigning
{
    public class GenericSigningPluginWrapperV1
        : AbstractPluginWrapper<IGenericSigningPluginInternalV1>, IGenericSigningPluginInternalV1
    {
        /// <summary>
        /// Both strings are handed unchanged to the base constructor; this class adds no checks of
        /// its own.
        /// </summary>
        public GenericSigningPluginWrapperV1(string assemblyName, string typeName) : base(assemblyName, typeName)
        {
        }


        public async Task<ValidationResult> InitAsync(Dictionary<string, string> initParameters)
        {
            // Because the name comes from nameof, renaming a method here also changes the name
            // handed to the helper. ConfigureAwait(false) lets the continuation run without
            // returning to the caller's synchronization context.
            return await InvokeAsync<ValidationResult>(nameof(InitAsync), initParameters).ConfigureAwait(false);
        }

        public async Task<MetaInformation> GetMetaInformationAsync()
        {
            return await InvokeAsync<MetaInformation>(nameof(GetMetaInformationAsync)).ConfigureAwait(false);
        }

        public async Task<DataFieldsForPluginConfiguration> GetDataFieldsForPluginConfigurationAsync()
        {
            return await InvokeAsync<DataFieldsForPluginConfiguration>(nameof(GetDataFieldsForPluginConfigurationAsync)).ConfigureAwait(false);
        }
        
        public async Task<DataFieldsForSender> GetDataFieldsForSenderAsync()
        {
            return await InvokeAsync<DataFieldsForSender>(nameof(GetDataFieldsForSenderAsync)).ConfigureAwait(false);
        }
        
        public async Task<ValidationResult> ValidateSenderDataFieldValuesAsync(
            Dictionary<string, string> dataFieldValues)
        {
            return await InvokeAsync<ValidationResult>(nameof(ValidateSenderDataFieldValuesAsync), dataFieldValues).ConfigureAwait(false);
        }

        /// <summary>
        /// All four values, including the exception, are forwarded in parameter order, and none is
        /// checked for null here.
        /// </summary>
        public async Task<TranslatedErrorMessage> GetErrorMessageAsync(string errorCode, Exception exception,
            string languageCode, string fallbackLanguageCode)
        {
            return await InvokeAsync<TranslatedErrorMessage>(nameof(GetErrorMessageAsync), errorCode, exception, languageCode, fallbackLanguageCode).ConfigureAwait(false);
        }


        public async Task<PrepareResult> PrepareAsync(PrepareInformation prepareInformation)
        {
            return await InvokeAsync<PrepareResult>(nameof(PrepareAsync),
                prepareInformation).ConfigureAwait(false);
        }
        /// <summary>
        /// Unlike its neighbours, this name lacks the Async suffix, and nameof passes it to the
        /// helper exactly as written.
        /// </summary>
        public async Task<AuthenticationStatusResult> GetAuthenticationStatus(PrepareInformation prepareInformation)
        {
            return await InvokeAsync<AuthenticationStatusResult>(nameof(GetAuthenticationStatus),
                prepareInformation).ConfigureAwait(false);
        }

        public async Task<SignResult> SignAsync(SignInformation signInformation)
        {
            return await InvokeAsync<SignResult>(nameof(SignAsync),
                signInformation).ConfigureAwait(false);
        }

        /// <summary>
        /// The helper's result is typed as a plain string, which the session methods below take as
        /// their session key.
        /// </summary>
        public async Task<string> OpenSigningSessionAsync(Dictionary<string, string> additionalPluginInformation)
        {
            return await InvokeAsync<string>(nameof(OpenSigningSessionAsync), additionalPluginInformation).ConfigureAwait(false);
        }

        /// <summary>
        /// The session key is forwarded as the second argument, after the sign information,
        /// matching the parameter order.
        /// </summary>
        public async Task<SignResult> SignInSessionAsync(SignInformation signInformation, string sessionKey)
        {
            return await InvokeAsync<SignResult>(nameof(SignInSessionAsync), signInformation, sessionKey).ConfigureAwait(false);
        }

        public async Task CloseSigningSessionAsync(string sessionKey, Dictionary<string, string> additionalPluginInformation)
        {
            // Calls the Invoke helper typed as Task and awaits the task it returns, since this
            // method has no result value to unwrap through InvokeAsync.
            await Invoke<Task>(nameof(CloseSigningSessionAsync), sessionKey, additionalPluginInformation).ConfigureAwait(false);
        }

        public async Task<DataFieldsForAutomaticESealingConfiguration> GetDataFieldsForAutomaticESealingConfigurationAsync()
        {
            return await InvokeAsync<DataFieldsForAutomaticESealingConfiguration>(nameof(GetDataFieldsForAutomaticESealingConfigurationAsync))
                .ConfigureAwait(false);
        }

        public async Task<ValidationResult> ValidateAutomaticESealingConfigurationDataFieldValuesAsync(Dictionary<string, string> dataFieldValues)
        {
            return await InvokeAsync<ValidationResult>(nameof(ValidateAutomaticESealingConfigurationDataFieldValuesAsync), dataFieldValues)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The automatic variants take the same PrepareInformation and SignInformation types as the
        /// plain ones but return their own result types.
        /// </summary>
        public async Task<AutomaticPrepareResult> PrepareAutomaticAsync(PrepareInformation prepareInformation)
        {
            return await InvokeAsync<AutomaticPrepareResult>(nameof(PrepareAutomaticAsync), prepareInformation)
                .ConfigureAwait(false);
        }

        public async Task<AutomaticSignResult> SignAutomaticAsync(SignInformation signInformation)
        {
            return await InvokeAsync<AutomaticSignResult>(nameof(SignAutomaticAsync), signInformation)
                .ConfigureAwait(false);
        }

    }
}
