namespace quatevio.Plugin.GenericSigning.Types.v1
{
    using quatevio.Plugin.GenericSigning.Types.Common;
    using quatevio.Plugin.GenericSigning.Types.v1.Types;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// v1 Interface of the SignStream Plugin.
    /// Defines which methods must be implemented for a valid plugin.
    /// </summary>
    public interface IGenericSigningPlugin : IBaseGenericSigningPlugin
    {
        /// <summary>
        /// Initializes the plugin configuration.
        /// </summary>
        /// <param name="initParameters">Initial parameters</param>
        /// <returns>Result of the validation of the InitParameters</returns>
        Task<ValidationResult> InitAsync(Dictionary<string, string> initParameters);

        /// <summary>
        /// Returns the Meta Information of the Plugin.
        /// </summary>
        /// <returns>Meta Information</returns>
        Task<MetaInformation> GetMetaInformationAsync();

        /// <summary>
        /// Returns the Data Fields for the Plugin Configuration.
        /// </summary>
        /// <returns>Data Fields for the Plugin Configuration</returns>
        Task<DataFieldsForPluginConfiguration> GetDataFieldsForPluginConfigurationAsync();

        /// <summary>
        /// Returns the Data Fields for the Sender.
        /// </summary>
        /// <returns>Data Fields for the Sender</returns>
        Task<DataFieldsForSender> GetDataFieldsForSenderAsync();

        /// <summary>
        /// Validates the values of the Sender Data Fields.
        /// </summary>
        /// <param name="dataFieldValues">Values of the Sender Data Fields</param>
        /// <returns>Validation Result</returns>
        Task<ValidationResult> ValidateSenderDataFieldValuesAsync(Dictionary<string, string> dataFieldValues);

        /// <summary>
        /// Returns an error message in the desired or the fallback language.
        /// </summary>
        /// <param name="errorCode">Id of the error</param>
        /// <param name="exception">Exception thrown by the Plugin</param>
        /// <param name="languageCode">Expected Language in which the ErrorMessage should be returned</param>
        /// <param name="fallbackLanguageCode">Language used if the ErrorMessage cannot be returned in the expected language</param>
        /// <returns>Translated error message</returns>
        Task<TranslatedErrorMessage> GetErrorMessageAsync(string errorCode, Exception exception, string languageCode, string fallbackLanguageCode);

        /// <summary>
        /// Prepare for a User Signing.
        /// </summary>
        /// <param name="prepareInformation">Prepare Information</param>
        /// <returns>Prepare Result</returns>
        Task<PrepareResult> PrepareAsync(PrepareInformation prepareInformation);

        /// <summary>
        /// Returns the Status of the User Authentication.
        /// </summary>
        /// <param name="prepareInformation">Prepare Information</param>
        /// <returns>Authentication Status Result</returns>
        Task<AuthenticationStatusResult> GetAuthenticationStatus(PrepareInformation prepareInformation);

        /// <summary>
        /// Signs the Document Hash for a User Signing.
        /// </summary>
        /// <param name="signInformation">Sign Information</param>
        /// <returns>Sign Result</returns>
        Task<SignResult> SignAsync(SignInformation signInformation);

        /// <summary>
        /// Opens a Signing Session.
        /// </summary>
        /// <param name="additionalPluginInformation">Additional Plugin Information</param>
        /// <returns>Session Key</returns>
        Task<string> OpenSigningSessionAsync(Dictionary<string, string> additionalPluginInformation);

        /// <summary>
        /// Signs the Document Hash within an open Signing Session.
        /// </summary>
        /// <param name="signInformation">Sign Information</param>
        /// <param name="sessionKey">Session Key</param>
        /// <returns>Sign Result</returns>
        Task<SignResult> SignInSessionAsync(SignInformation signInformation, string sessionKey);

        /// <summary>
        /// Closes a Signing Session.
        /// </summary>
        /// <param name="sessionKey">Session Key</param>
        /// <param name="additionalPluginInformation">Additional Plugin Information</param>
        Task CloseSigningSessionAsync(string sessionKey, Dictionary<string, string> additionalPluginInformation);

        /// <summary>
        /// Returns the Data Fields for the Configuration of an Automatic ESealing.
        /// </summary>
        /// <returns>Data Fields for the Automatic ESealing Configuration</returns>
        Task<DataFieldsForAutomaticESealingConfiguration> GetDataFieldsForAutomaticESealingConfigurationAsync();

        /// <summary>
        /// Validates the values of the Automatic ESealing Configuration Data Fields.
        /// </summary>
        /// <param name="dataFieldValues">Values of the Configuration Data Fields</param>
        /// <returns>Validation Result</returns>
        Task<ValidationResult> ValidateAutomaticESealingConfigurationDataFieldValuesAsync(Dictionary<string, string> dataFieldValues);

        /// <summary>
        /// Prepare for an Automatic Signing.
        /// </summary>
        /// <param name="prepareInformation">Prepare Information</param>
        /// <returns>Automatic Prepare Result</returns>
        Task<AutomaticPrepareResult> PrepareAutomaticAsync(PrepareInformation prepareInformation);

        /// <summary>
        /// Signs the Document Hash for an Automatic Signing.
        /// </summary>
        /// <param name="signInformation">Sign Information</param>
        /// <returns>Automatic Sign Result</returns>
        Task<AutomaticSignResult> SignAutomaticAsync(SignInformation signInformation);
    }
}
