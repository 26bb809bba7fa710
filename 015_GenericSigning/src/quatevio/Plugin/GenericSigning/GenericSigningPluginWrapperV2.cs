/*
 * Implements IGenericSigningPluginInternalV2 by forwarding every call to a member reached through
 * the AbstractPluginWrapper base, which is built from an assembly name and a type name. Each
 * method gets the member name from MethodNameLookup by a numeric key and packs its own arguments,
 * in declared order, into an object array. It then awaits the base invocation with the expected
 * result type, using ConfigureAwait(false). The class holds no state of its own.
 * OpenSigningSessionAsync returns a string, and SignInSessionAsync and CloseSigningSessionAsync
 * both take a string sessionKey.
 */
namespace quatevio.Plugin.GenericSigning {
    using quatevio.Plugin.GenericSigning.Types.v2.Types;
    using System.Collections.Generic;
    using System;
    using System.Threading.Tasks;
    using quatevio.Plugin.Internal;
    
    
    public class GenericSigningPluginWrapperV2 : AbstractPluginWrapper<IGenericSigningPluginInternalV2>, IGenericSigningPluginInternalV2 {
        
        /// <summary>
        /// Passes assemblyName and typeName to the base unchanged; nothing is checked here.
        /// </summary>
        public GenericSigningPluginWrapperV2(string assemblyName, string typeName) : 
                base(assemblyName, typeName) {
        }

        public async Task<ValidationResult> InitAsync(Dictionary<string, string> initParameters) {
            // The dictionary is sent as the only element of the argument array, so a null
            // dictionary still yields a one-element array.
            return await this.InvokeAsync<ValidationResult>(MethodNameLookup.GetString(371928788), new object[] {
                        initParameters}).ConfigureAwait(false);
        }
        
        public async Task<MetaInformation> GetMetaInformationAsync() {
            // Members with no parameters get an empty array rather than null.
            return await this.InvokeAsync<MetaInformation>(MethodNameLookup.GetString(371928886), new object[0]).ConfigureAwait(false);
        }
        
        public async Task<DataFieldsForPluginConfiguration> GetDataFieldsForPluginConfigurationAsync() {
            return await this.InvokeAsync<DataFieldsForPluginConfiguration>(MethodNameLookup.GetString(371929002), new object[0]).ConfigureAwait(false);
        }
        
        public async Task<DataFieldsForSender> GetDataFieldsForSenderAsync() {
            return await this.InvokeAsync<DataFieldsForSender>(MethodNameLookup.GetString(371928955), new object[0]).ConfigureAwait(false);
        }
        
        public async Task<ValidationResult> ValidateSenderDataFieldValuesAsync(Dictionary<string, string> dataFieldValues) {
            // Same pattern as InitAsync: a single dictionary argument and a ValidationResult
            // result.
            return await this.InvokeAsync<ValidationResult>(MethodNameLookup.GetString(371928628), new object[] {
                        dataFieldValues}).ConfigureAwait(false);
        }
        
        public async Task<TranslatedErrorMessage> GetErrorMessageAsync(string errorCode, Exception exception, string languageCode, string fallbackLanguageCode) {
            // Arrays are positional, so the four values must stay in this order: error code,
            // exception, language, fallback language. This wrapper passes nulls through without
            // checking them.
            return await this.InvokeAsync<TranslatedErrorMessage>(MethodNameLookup.GetString(371928861), new object[] {
                        errorCode,
                        exception,
                        languageCode,
                        fallbackLanguageCode}).ConfigureAwait(false);
        }
        
        public async Task<BasePrepareResult> PrepareAsync(PrepareInformation prepareInformation) {
            return await this.InvokeAsync<BasePrepareResult>(MethodNameLookup.GetString(371928802), new object[] {
                        prepareInformation}).ConfigureAwait(false);
        }
        
        public async Task<AuthenticationStatusResult> GetAuthenticationStatus(PrepareInformation prepareInformation) {
            // Unlike most methods here, the name has no Async suffix, but the method is still
            // awaited. It takes the same PrepareInformation type as PrepareAsync.
            return await this.InvokeAsync<AuthenticationStatusResult>(MethodNameLookup.GetString(371929074), new object[] {
                        prepareInformation}).ConfigureAwait(false);
        }
        
        public async Task<SignResult> SignAsync(SignInformation signInformation) {
            return await this.InvokeAsync<SignResult>(MethodNameLookup.GetString(371928755), new object[] {
                        signInformation}).ConfigureAwait(false);
        }
        
        public async Task<string> OpenSigningSessionAsync(Dictionary<string, string> additionalPluginInformation) {
            // The string result is returned as is, with no check for null or empty.
            return await this.InvokeAsync<string>(MethodNameLookup.GetString(371928772), new object[] {
                        additionalPluginInformation}).ConfigureAwait(false);
        }
        
        public async Task<SignResult> SignInSessionAsync(SignInformation signInformation, string sessionKey) {
            // The sign information goes first and the session key second in the array.
            return await this.InvokeAsync<SignResult>(MethodNameLookup.GetString(371928666), new object[] {
                        signInformation,
                        sessionKey}).ConfigureAwait(false);
        }
        
        public async Task CloseSigningSessionAsync(string sessionKey, Dictionary<string, string> additionalPluginInformation) {
            // This is the only method that calls Invoke<Task> instead of InvokeAsync. It awaits
            // the Task the invoked member returns, so this method completes only when that Task
            // does.
            await this.Invoke<Task>(MethodNameLookup.GetString(371929045), new object[] {
                        sessionKey,
                        additionalPluginInformation}).ConfigureAwait(false);
        }
        
        public async Task<DataFieldsForAutomaticESealingConfiguration> GetDataFieldsForAutomaticESealingConfigurationAsync() {
            return await this.InvokeAsync<DataFieldsForAutomaticESealingConfiguration>(MethodNameLookup.GetString(371928976), new object[0]).ConfigureAwait(false);
        }
        
        public async Task<ValidationResult> ValidateAutomaticESealingConfigurationDataFieldValuesAsync(Dictionary<string, string> dataFieldValues) {
            // This mirrors ValidateSenderDataFieldValuesAsync but uses a different lookup key.
            return await this.InvokeAsync<ValidationResult>(MethodNameLookup.GetString(371928693), new object[] {
                        dataFieldValues}).ConfigureAwait(false);
        }
        
        public async Task<BaseAutomaticPrepareResult> PrepareAutomaticAsync(PrepareInformation prepareInformation) {
            // The automatic variants reuse PrepareInformation and SignInformation but expect the
            // automatic result types.
            return await this.InvokeAsync<BaseAutomaticPrepareResult>(MethodNameLookup.GetString(371928727), new object[] {
                        prepareInformation}).ConfigureAwait(false);
        }
        
        public async Task<AutomaticSignResult> SignAutomaticAsync(SignInformation signInformation) {
            return await this.InvokeAsync<AutomaticSignResult>(MethodNameLookup.GetString(371928739), new object[] {
                        signInformation}).ConfigureAwait(false);
        }
    }
}
