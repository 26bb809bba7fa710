/*
 * Message catalogue for the shared code's log output, built from inherited Create calls. Each
 * static field is created once, when the type is first used, and is then shared. Each factory
 * method calls Create again on every call, so it returns a new message that carries its arguments
 * as keyed properties. The properties use CommonLogKeys, so log sinks can filter on values such as
 * cache keys, directory paths or certificate thumbprints without parsing the text.
 */
using System;
using quatevio.Sdk.Log4Net;

namespace Quatevio.Ssp.Common.Log
{
    /// <summary>
    /// Abstract, with only a protected constructor, so the class is never created directly; it only
    /// groups the static members.
    /// </summary>
    public abstract class QuatevioSspCommonLogMessage : MutableQuatevioLogMessage
    {
        protected QuatevioSspCommonLogMessage() { }

        /// <summary>
        /// Fixed texts with no properties are shared as single instances rather than built per
        /// call.
        /// </summary>
        public static QuatevioLogMessage FailedToInitialize = Create(@"Failed to initialize api, object is null.");
        public static QuatevioLogMessage ErrorWhileCheckingSubdirectories = Create(@"Error while checking subdirectories for certificates, subdirectories will be ignored.");
        public static QuatevioLogMessage ErrorWhileInstanciatingLogger = Create(@"Error while instantiating logger.");
        public static QuatevioLogMessage CleaningUpCache = Create(@"Cleaning up cache ...");
        public static QuatevioLogMessage ErrorWhileCleaningUpCache = Create(@"Error while cleaning up cache ...");
        public static QuatevioLogMessage RequestingWebApplicationShutDown = Create(@"Requesting web application shutdown ...");
        public static QuatevioLogMessage RequestedWebApplicationShutDown = Create(@"Successfully requested web application shutdown.");
        public static QuatevioLogMessage FailedToShutDownWebApplication = Create(@"Web application shutdown failed.");

        /// <summary>
        /// WatcherChangeTypes is a flags enum. A combined value prints as comma-separated names,
        /// such as "Created, Changed", in one property.
        /// </summary>
        public static QuatevioLogMessage DetectedConfigChange(System.IO.WatcherChangeTypes type, string configFilePath)
        {
            return Create(@"Detected change in config directory.", new (QuatevioLogPropertyKey, string)[]
            {
                (CommonLogKeys.WatcherChangeType, type.ToString()),
                (CommonLogKeys.ConfigurationFilePath, configFilePath)
            });
        }

        public static QuatevioLogMessage WatchingDirectory(string directoryPath)
        {
            return Create(@"Watching directory for changes.", new (QuatevioLogPropertyKey, string)[]
            {
                (CommonLogKeys.DirectoryPath, directoryPath)
            });
        }
        
        public static QuatevioLogMessage RemovingEntry(string key)
        {
            return Create(@"Removing entry.", new (QuatevioLogPropertyKey, string)[]
            {
                (CommonLogKeys.CacheEntryKey, key)
            });
        }

        /// <summary>
        /// The expiration is turned into text with DateTimeOffset.ToString(), so its format follows
        /// the current culture of the logging thread.
        /// </summary>
        public static QuatevioLogMessage AddingEntry(string key, DateTimeOffset expiration)
        {
            return Create(@"Adding entry.", new (QuatevioLogPropertyKey, string)[]
            {
                (CommonLogKeys.CacheEntryKey, key),
                (CommonLogKeys.Expiration, expiration.ToString())
            });
        }

        /// <summary>
        /// Logged as a warning text when a certificate is accepted only because its thumbprint is
        /// on the whitelist. The thumbprint becomes the lookup property.
        /// </summary>
        public static QuatevioLogMessage SslCheckPassedButThubprintAllowed(string thumbprint)
        {
            return Create(@"Warning: SSL certificate check passed because the certificate was added to the whitelist.", new (QuatevioLogPropertyKey, string)[]
            {
                (CommonLogKeys.SslCertificateThumbprint, thumbprint)
            });
        }

        public static QuatevioLogMessage AddSslCertificateToWhitelist(string thumbprint)
        {
            return Create(@"Adding SSL certificate to whitelist.", new (QuatevioLogPropertyKey, string)[]
            {
                (CommonLogKeys.SslCertificateThumbprint, thumbprint)
            });
        }

        /// <summary>
        /// The three license messages share the ProductName property, so the load, missing-file and
        /// read-error events for one product can be matched.
        /// </summary>
        public static QuatevioLogMessage LoadingEnterpriseLicense(string productName)
        {
            return Create(@"Loading enterprise license.", new (QuatevioLogPropertyKey, string)[]
            {
                (CommonLogKeys.ProductName, productName)
            });
        }

        public static QuatevioLogMessage EnterpriseLicenseDoesNotExist(string productName)
        {
            return Create(@"License file does not exist.", new (QuatevioLogPropertyKey, string)[]
            {
                (CommonLogKeys.ProductName, productName)
            });
        }
        
        public static QuatevioLogMessage ErrorReadingEnterpriseLicense(string productName)
        {
            return Create(@"Failed to read license file! Please contact your administrator.", new (QuatevioLogPropertyKey, string)[]
            {
                (CommonLogKeys.ProductName, productName)
            });
        }

        /// <summary>
        /// This returns the same text and DirectoryPath property as WatchingDirectory, so its
        /// entries look the same in the log.
        /// </summary>
        public static QuatevioLogMessage LogRetry(string directoryPath)
        {
            return Create(@"Watching directory for changes.", new (QuatevioLogPropertyKey, string)[]
            {
                (CommonLogKeys.DirectoryPath, directoryPath)
            });
        }
    }
}
