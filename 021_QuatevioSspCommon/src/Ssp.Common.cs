using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
namespace Quatevio.Ssp.Common
{
    /// <summary>Class contains extensions for and <see cref="Assembly"/></summary>
    public static class AssemblyExtension
    {
        /// <summary>Will return the metadata attribute which uses the given key. If not existing, the fallback value will be returned.
        /// <para>Only works for <see cref="Assembly"/></para></summary>
        /// <param name="assembly">The <see cref="Assembly"/> to inspect for the given key.</param>
        /// <param name="metadataAttributeKey">Key of the metadata attribute to retrieve.</param>
        /// <param name="fallbackValue">An optional fallback value which is returned if the attribute could not be found.</param>
        /// <returns>Returns the metadata information.</returns>
        public static string GetMetadataAttributeValue(this Assembly assembly, string metadataAttributeKey, string fallbackValue = null)
        {
            // Takes the first metadata attribute whose key matches by exact, case-sensitive
            // comparison; attributes with a null or empty key are skipped. A null assembly, no
            // match or a null Value all yield the fallback.
            return (assembly?.GetCustomAttributes(typeof(AssemblyMetadataAttribute), false).Cast<AssemblyMetadataAttribute>().FirstOrDefault((AssemblyMetadataAttribute attribute) => !string.IsNullOrEmpty(attribute?.Key) && attribute.Key.Equals(metadataAttributeKey)))?.Value ?? fallbackValue;
        }
    }
    /// <summary>Converts an attribute name into the according element name.</summary>
    public class AttributeNameConverter
    {
        private readonly Regex m_sRegex = new Regex(EncodedStrings.GetString(-117260328));

        public string Get(string originalName)
        {
            // Removes every match of the pattern from the name; a null name makes Regex.Replace
            // throw.
            return this.m_sRegex.Replace(originalName, string.Empty);
        }
    }
    /// <summary>Represents a cache entry with a key and a value.</summary>
    public class CacheEntry<TU, TUv>
    {
        /// <summary>Gets or sets the key.</summary>
        public TU Key { get; set; }

        /// <summary>Gets or sets the value.</summary>
        public TUv Value { get; set; }

        /// <summary>Gets the expiration date.</summary>
        public DateTimeOffset Expiration { get; private set; }

        /// <summary>
        /// Expiration and the timestamps are set only from within this assembly, so outside code
        /// can read them but not change them.
        /// </summary>
        internal void SetExpiration(DateTimeOffset expiration)
        {
            Expiration = expiration;
        }

        /// <summary>Gets the creation date.</summary>
        public DateTimeOffset CreationDateTime { get; private set; }

        internal void SetCreationDateTime(DateTimeOffset creationDateTime)
        {
            CreationDateTime = creationDateTime;
        }

        /// <summary>Gets the modification date.</summary>
        public DateTimeOffset ModificationDateTime { get; private set; }

        internal void SetModificationDateTime(DateTimeOffset modificationDateTime)
        {
            ModificationDateTime = modificationDateTime;
        }
    }
    /// <summary>Represents a cached configuration.</summary>
    public class CachedConfiguration : IDisposable
    {
        private readonly InitializeConfigDelegate m_InitializeConfigDelegate;
        private FileSystemWatcher m_DefaultConfiguationWatcher;
        private FileSystemWatcher m_BaseConfigurationWatcher;

        /// <summary>
        /// Event handler of configuration where can be defined if someone has to implement or modify the configuration:
        /// </summary>
        public delegate void InitializeConfigDelegate(CachedConfiguration cache);

        /// <summary>Initializes a new instance of the <see cref="CachedConfiguration"/> class.</summary>
        /// <param name="initializeConfigDelegate">The <see cref="InitializeConfigDelegate"/> which is used to initialize the .</param>
        /// <param name="configPath">The file path to the configuration.</param>
        public CachedConfiguration(InitializeConfigDelegate initializeConfigDelegate, string configPath) : this(initializeConfigDelegate, configPath, null) { }

        /// <summary>Initializes a new instance of the <see cref="CachedConfiguration"/> class.</summary>
        /// <param name="initializeConfigDelegate">The <see cref="InitializeConfigDelegate"/> which is used to initialize the .</param>
        /// <param name="configPath">The file path to the default configuration.</param>
        /// <param name="optionalBaseConfigPath">The file path to an optional base configuration.</param>
        public CachedConfiguration(
            InitializeConfigDelegate initializeConfigDelegate,
            string configPath,
            string optionalBaseConfigPath)
        {
            m_InitializeConfigDelegate = initializeConfigDelegate;

            ConfigPath = configPath;
            m_DefaultConfiguationWatcher = CreateFileSystemWatcherFromFile(ConfigPath);

            // The base configuration is optional; a null, empty or whitespace path leaves its
            // watcher null and BaseConfigPath unset.
            if (!string.IsNullOrWhiteSpace(optionalBaseConfigPath))
            {
                BaseConfigPath = optionalBaseConfigPath;
                m_BaseConfigurationWatcher = CreateFileSystemWatcherFromFile(BaseConfigPath);
            }

            // The initializer runs once before either watcher raises events, so a change that
            // lands while it runs raises nothing; afterwards every change re-runs it on a watcher
            // thread.
            try
            {
                m_InitializeConfigDelegate.Invoke(this);

                m_DefaultConfiguationWatcher.EnableRaisingEvents = true;

                if (m_BaseConfigurationWatcher != null)
                {
                    m_BaseConfigurationWatcher.EnableRaisingEvents = true;
                }
            }
            catch
            {
                // If the initializer or enabling a watcher throws, both watchers are released
                // before the exception is rethrown, since the caller never gets an instance to
                // dispose.
                Dispose();

                throw;
            }
        }

        /// <summary>The convenience log.</summary>
        private static readonly quatevio.Sdk.Log4Net.IQuatevioLog Log = quatevio.Sdk.Log4Net.QuatevioLogCollector.Create(EncodedStrings.GetString(-117260341));

        /// <summary>Gets the config path.</summary>
        public string ConfigPath { get; }

        /// <summary>Gets the base config path.</summary>
        public string BaseConfigPath { get; }

        /// <summary>
        /// Runs on a file system watcher thread, possibly several times for one save and alongside
        /// other calls, so the initializer may run concurrently with itself.
        /// </summary>
        private void ConfigurationFileChanged(FileSystemEventArgs args)
        {
            try
            {
                Log.Trace(Quatevio.Ssp.Common.Log.QuatevioSspCommonLogMessage.DetectedConfigChange(args.ChangeType, args.FullPath));
                // Reloads the whole configuration; a failure here is logged and swallowed, so the
                // instance stays alive with whatever state the initializer left behind.
                m_InitializeConfigDelegate.Invoke(this);
            }
            catch (Exception e)
            {
                Log.Error(Quatevio.Ssp.Common.Log.QuatevioSspCommonLogMessage.FailedToInitialize, e);
            }
        }

        private FileSystemWatcher CreateFileSystemWatcherFromFile(string filePath)
        {
            // A missing file fails construction at once, because a watcher is created only for a
            // file that exists when the instance is built.
            if (!File.Exists(filePath))
            {
                throw new QuatevioException.QuatevioFileNotFoundException(Quatevio.Ssp.Common.Log.CommonExceptionLogMessage.FileDoesNotExist(filePath));
            }

            string dirPath = Path.GetDirectoryName(filePath);
            string fileName = Path.GetFileName(filePath);

            // A bare file name such as "app.config" yields an empty directory, which the watcher
            // cannot take, so a path with a directory part is required.
            if (string.IsNullOrWhiteSpace(dirPath))
            {
                throw new QuatevioException.QuatevioArgumentException(Quatevio.Ssp.Common.Log.CommonExceptionLogMessage.UnableToGetDirectoryFromPath(filePath));
            }

            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new QuatevioException.QuatevioArgumentException(Quatevio.Ssp.Common.Log.CommonExceptionLogMessage.UnableToGetFileNameFromPath(filePath));
            }

            // The file name serves as the watcher filter, so only changes to that one file raise
            // events; only Changed is handled, so a rename or delete triggers no reload.
            FileSystemWatcher watcher = new FileSystemWatcher(dirPath, fileName);
            watcher.Changed += FileSystemWatcher_Changed;

            return watcher;
        }

        /// <summary>Releases all resources used by this class.</summary>
        public void Dispose()
        {
            // Events are switched off before disposal so no reload starts afterwards; nulling the
            // fields makes a repeated Dispose do nothing.
            if (m_DefaultConfiguationWatcher != null)
            {
                m_DefaultConfiguationWatcher.EnableRaisingEvents = false;
                m_DefaultConfiguationWatcher.Dispose();
                m_DefaultConfiguationWatcher = null;
            }

            if (m_BaseConfigurationWatcher != null)
            {
                m_BaseConfigurationWatcher.EnableRaisingEvents = false;
                m_BaseConfigurationWatcher.Dispose();
                m_BaseConfigurationWatcher = null;
            }
        }

        private void FileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            ConfigurationFileChanged(e);
        }
    }
}
