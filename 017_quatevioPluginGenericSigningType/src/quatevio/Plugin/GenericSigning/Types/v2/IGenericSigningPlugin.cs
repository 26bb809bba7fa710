using quatevio.Plugin.GenericSigning.Types.Common;
using quatevio.Plugin.GenericSigning.Types.v2.Types;
using quatevio.Plugin.GenericSigning.Types.v2.Types.Cms;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace quatevio.Plugin.GenericSigning.Types.v2
{
    /// <summary>
    /// Interface that every plugin implements to add a new identification method
    /// This interface is implemented by the plugin not by Sign2
    /// </summary>
    public interface IGenericSigningPlugin : IBaseGenericSigningPlugin
    {
        /// <summary>
        /// Initializes the plugin with the given initParameters from the configuration in control center
        /// </summary>
        /// <param name="initParameters">Initialization key-value parameters</param>
        Task<ValidationResult> InitAsync(Dictionary<string, string> initParameters);

        /// <summary>
        /// Retrieves meta information about the plugin
        /// </summary>
        /// <returns>Meta information of the plugin</returns>
        Task<MetaInformation> GetMetaInformationAsync();

        /// <summary>
        /// Gets data fields required to be collected as plugin configuration
        /// </summary>
        /// <returns>Data fields about plugin configuration</returns>
        Task<DataFieldsForPluginConfiguration> GetDataFieldsForPluginConfigurationAsync();

        /// <summary>
        /// Gets data fields required to be collected as sender
        /// </summary>
        /// <returns>Data fields about sender</returns>
        Task<DataFieldsForSender> GetDataFieldsForSenderAsync();

        /// <summary>
        /// Validates sender data field values
        /// </summary>
        /// <param name="dataFieldValues">Values to be verified</param>
        /// <returns>Validation result</returns>
        Task<ValidationResult> ValidateSenderDataFieldValuesAsync(Dictionary<string, string> dataFieldValues);

        /// <summary>
        /// Translates error code to message based on exception
        /// </summary>
        /// <param name="errorCode">Unique error code</param>
        /// <param name="exception">Exception</param>
        /// <param name="languageCode">Language code</param>
        /// <param name="fallbackLanguageCode">Language code of the fallback</param>
        /// <returns>Translated error message</returns>
        Task<TranslatedErrorMessage> GetErrorMessageAsync(string errorCode, System.Exception exception, string languageCode, string fallbackLanguageCode);

        /// <summary>
        /// Performs preparation for signing
        /// </summary>
        /// <param name="prepareInformation">Patameter of the preparation information</param>
        /// <returns>Result of the preparation</returns>
        Task<BasePrepareResult> PrepareAsync(PrepareInformation prepareInformation);

        /// <summary>
        /// Retrieves authentication status based on the prepare information
        /// </summary>
        /// <param name="prepareInformation">Patameter of the preparation information</param>
        /// <returns>Authentication status</returns>
        Task<AuthenticationStatusResult> GetAuthenticationStatus(PrepareInformation prepareInformation);


        /// <summary>
        /// Performs a signature operation
        /// </summary>
        /// <param name="signInformation">Parameter for the signature information</param>
        /// <returns>Result of the sign status</returns>
        Task<SignResult> SignAsync(SignInformation signInformation);

        /// <summary>
        /// Opens a signing session using given key value parameters and returns a unique identifier for later use
        /// </summary>
        /// <param name="additionalPluginInformation">JSON information related to session</param>
        /// <returns>Session key identifier</returns>
        Task<string> OpenSigningSessionAsync(Dictionary<string, string> additionalPluginInformation);

        /// <summary>
        /// Performs a signature operation in session using given parameters
        /// </summary>
        /// <param name="signInformation">JSON information for the signature information</param>
        /// <param name="sessionKey">Session key identifier</param>
        /// <returns>Result of the sign status</returns>
        Task<SignResult> SignInSessionAsync(SignInformation signInformation, string sessionKey);

        /// <summary>
        /// Closes the signing session
        /// </summary>
        /// <param name="sessionKey">Session key identifier</param>
        /// <param name="additionalPluginInformation">JSON information related to session close</param>
        Task CloseSigningSessionAsync(string sessionKey, Dictionary<string, string> additionalPluginInformation);

        /// <summary>
        /// Gets data fields required to be collected as automatic eseal configuration
        /// </summary>
        /// <returns>Data fields configuration for automatic sealing</returns>
        Task<DataFieldsForAutomaticESealingConfiguration> GetDataFieldsForAutomaticESealingConfigurationAsync();

        /// <summary>
        /// Validates automatic eseal configuration data field values
        /// </summary>
        /// <param name="dataFieldValues">Data field values for eseal configuration to be checked</param>
        /// <returns>Result of validation</returns>
        Task<ValidationResult> ValidateAutomaticESealingConfigurationDataFieldValuesAsync(Dictionary<string, string> dataFieldValues);

        /// <summary>
        /// Performs an automatic preparing operation for signing
        /// </summary>
        /// <param name="prepareInformation">Parameters for the preparation information</param>
        /// <returns>Result of the automatic preparation</returns>
        Task<BaseAutomaticPrepareResult> PrepareAutomaticAsync(PrepareInformation prepareInformation);

        /// <summary>
        /// Performs an automatic signing operation
        /// </summary>
        /// <param name="signInformation">Parameters for the signature information</param>
        /// <returns>Result of the status signature</returns>
        Task<AutomaticSignResult> SignAutomaticAsync(SignInformation signInformation);
    }
}
