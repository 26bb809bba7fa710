/*
 * Static factories for the shared log messages, all built on the inherited Create from
 * ImmutableQuatevioLogMessage. Each method passes a message text and one or more (key, value)
 * pairs keyed by CommonLogKeys. MethodFailed and the two-argument LogExceptionMessage also pass an
 * error code as the second argument, ahead of the pairs. The static fields in the regions at the
 * end are built from text alone, once, when the class is initialized, while the methods call
 * Create again on every use. The class keeps no other state, so its members can be used in any
 * order.
 */
using System.IO;
using quatevio.Sdk.Log4Net;

namespace Quatevio.Ssp.Common.Log
{
    /// <summary>
    /// Immutable log messages that can be used by all projects.
    /// </summary>
    public class CommonLogMessage : ImmutableQuatevioLogMessage
    {
        /// <summary>
        /// The configuration lookup and cache messages below each carry the path or name they
        /// concern, and FailedToInsertConfigIntoCache also records the cache name, so a failing
        /// entry can be matched to its cache.
        /// </summary>
        public static QuatevioLogMessage CouldNotGetConfig(string configPath) =>
            Create("", (CommonLogKeys.GlobalConfigPath, configPath));
        public static QuatevioLogMessage InsertConfigIntoCache(string configPath) =>
            Create("", (CommonLogKeys.GlobalConfigPath, configPath));
        public static QuatevioLogMessage InsertConfigIntoCacheSuccess(string configPath) =>
            Create("", (CommonLogKeys.GlobalConfigPath, configPath));
        public static QuatevioLogMessage FailedToInsertConfigIntoCache(string configPath, string cacheName) =>
            Create("", (CommonLogKeys.GlobalConfigPath, configPath), (CommonLogKeys.GlobalConfigCacheName, cacheName));
        public static QuatevioLogMessage GetCachedConfigForConfigName(string configName) =>
            Create("", (CommonLogKeys.GlobalConfigName, configName));
        public static QuatevioLogMessage CouldNotFindCacheConfigCreateNewOne(string configName) =>
            Create("", (CommonLogKeys.GlobalConfigName, configName));
        public static QuatevioLogMessage CouldNotGetConfigFromCache(string cacheName) =>
            Create("", (CommonLogKeys.GlobalConfigCacheName, cacheName));

        /// <summary>
        /// The fallback chunk length arrives already formatted as a string, so callers choose its
        /// text form; the upload and download variants share one key.
        /// </summary>
        public static QuatevioLogMessage CouldNotUploadDocumentAtOnceReducingChunkSize(string fallbackChunkLength) =>
            Create("", (CommonLogKeys.FallbackChunkLength, fallbackChunkLength));

        public static QuatevioLogMessage CouldNotDownloadDocumentAtOnceReducingChunkSize(string fallbackChunkLength) =>
            Create("", (CommonLogKeys.FallbackChunkLength, fallbackChunkLength));

        public static QuatevioLogMessage WorkstepControllerResultNotOk(string result) =>
            Create("", (CommonLogKeys.WorkstepControllerResult, result));

        public static QuatevioLogMessage LogSspBundleVersion(string bundleVersion) =>
            Create("", (CommonLogKeys.SspBundleVersion, bundleVersion));

        /// <summary>
        /// The passed variant records the authentication certificate thumbprint, while the failed
        /// variant below records the SSL certificate's own thumbprint under a different key.
        /// </summary>
        public static QuatevioLogMessage SslCheckPassedErrorInPolicyEvenWscThumbprintAllowed(string authThumbprint) =>
            Create("", (CommonLogKeys.AuthenticationCertificateThumbprint, authThumbprint));

        public static QuatevioLogMessage SslCheckNotPassedErrorInPolicyWscThumbprintNotMatched(string sslCertificateThumbprint) =>
            Create("", (CommonLogKeys.SslCertificateThumbprint, sslCertificateThumbprint));

        /// <summary>
        /// Both XML node messages store the node name under the ConfigName key, not under a key of
        /// their own.
        /// </summary>
        public static QuatevioLogMessage CouldNotFindXmlNode(string xmlNode) =>
            Create("", (CommonLogKeys.ConfigName, xmlNode));

        public static QuatevioLogMessage CouldNotFindXmlNodeInGlobalXml(string xmlNode) =>
            Create("", (CommonLogKeys.ConfigName, xmlNode));

        public static QuatevioLogMessage MethodEndSuccessfully(string methodName) =>
            Create("", (CommonLogKeys.MethodName, methodName));

        public static QuatevioLogMessage LoadingConfiguration(string configFilePath) =>
            Create("", (CommonLogKeys.ConfigurationFilePath, configFilePath));

        public static QuatevioLogMessage LoadedConfiguration(string configFilePath) =>
            Create("", (CommonLogKeys.ConfigurationFilePath, configFilePath));

        /// <summary>
        /// WatcherChangeTypes is a flags enum, so a combined change is logged as its
        /// comma-separated names, for example "Created, Changed".
        /// </summary>
        public static QuatevioLogMessage ConfigFileChanged(string fileName,
            WatcherChangeTypes changeType) =>
            Create("", (CommonLogKeys.ConfigurationFilePath, fileName), (CommonLogKeys.WatcherChangeType, changeType.ToString()));

        /// <summary>
        /// Four separate pairs keep each license field searchable on its own key instead of folding
        /// them into the message text.
        /// </summary>
        public static QuatevioLogMessage EnterpriseLicense(string productName, string issuedTo, string challenge, string expiration) =>
            Create("",
                (CommonLogKeys.ProductName, productName),
                (CommonLogKeys.LicenseIssuedTo, issuedTo),
                (CommonLogKeys.LicenseChallenge, challenge),
                (CommonLogKeys.Expiration, expiration));

        /// <summary>
        /// Unlike the single-pair factories, the error code is passed positionally before the
        /// pairs, so it is not one of the key/value properties.
        /// </summary>
        public static QuatevioLogMessage MethodFailed(string methodName, string errorCode, string contentType, string requestUrl) =>
            Create("",
                errorCode,
                (CommonLogKeys.MethodName, methodName),
                (CommonLogKeys.HttpHeaderContentType, contentType),
                (CommonLogKeys.RequestUrl, requestUrl));
        public static QuatevioLogMessage EntityValidationErrorLog(string entityValidationError) =>
            Create("", (CommonLogKeys.EntityValidationError, entityValidationError));

        public static QuatevioLogMessage LogException(string exceptionMessage) =>
            Create("", (CommonLogKeys.ExceptionMessage, exceptionMessage));
        public static QuatevioLogMessage LogExceptionMessage(string exceptionMessage) =>
            Create("", (CommonLogKeys.ExceptionMessage, exceptionMessage));
        /// <summary>
        /// Same key as the overload above, with the added error code passed in the same position as
        /// in MethodFailed.
        /// </summary>
        public static QuatevioLogMessage LogExceptionMessage(string exceptionMessage,string errorCode) =>
            Create("",errorCode, (CommonLogKeys.ExceptionMessage, exceptionMessage));
        public static QuatevioLogMessage CouldNotConvertColorValue(string colorValue) =>
            Create("", (CommonLogKeys.ColorValue, colorValue));
        public static QuatevioLogMessage MethodNotSupported(string methodName) =>
            Create("", (CommonLogKeys.MethodName, methodName));

        public static QuatevioLogMessage ErrorTryingToGetNativeLanguage(string languageCode) =>
            Create("", (CommonLogKeys.LanguageCode, languageCode));
        public static QuatevioLogMessage NoXlfFileFoundForLanguage(string languageCode) =>
            Create("", (CommonLogKeys.LanguageCode, languageCode));
        public static QuatevioLogMessage CloudNotTransformXlfFileForLanguageCode(string languageCode) =>
            Create("", (CommonLogKeys.LanguageCode, languageCode));
        public static QuatevioLogMessage FailedToImportTranslationJsonForLanguageCode(string languageCode) =>
            Create("", (CommonLogKeys.LanguageCode, languageCode));

        #region AppInfo

        /// <summary>
        /// Shared instances built once at type initialization from plain text, with no key/value
        /// pairs, unlike the methods above.
        /// </summary>
        public static QuatevioLogMessage CouldNotInitializeDatabase = Create("Could not initialize Database");
        public static QuatevioLogMessage FailedToGetContextContentType = Create("Failed to get context content type");
        public static QuatevioLogMessage FailedToGetContextRequestUrl = Create("Failed to get context request URL");

        #endregion AppInfo

        #region Environment

        public static QuatevioLogMessage StartingService = Create("Starting service");
        public static QuatevioLogMessage StoppingService = Create("Stopping service");
        public static QuatevioLogMessage FailedToLoadConfigurationFromDatabase = Create("Failed to load configuration from database");

        #endregion Environment

        #region InsecureSecurityProtocols

        /// <summary>
        /// Built from text alone, with no key/value pairs and no error code.
        /// </summary>
        public static QuatevioLogMessage InsecureSecurityProtocolConfigured =
            Create("");

        #endregion InsecureSecurityProtocols

        #region Foundation

        /// <summary>
        /// Plain-text messages with no properties, built once like the other static fields.
        /// </summary>
        public static QuatevioLogMessage ErrorWhileRunningProgram = Create("Error while running program");
        public static QuatevioLogMessage CouldNotTransformXlfToJson = Create("Could not transform XLF to JSON");

        #endregion Foundation
    }
}
