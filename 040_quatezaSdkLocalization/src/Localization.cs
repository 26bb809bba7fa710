/*
 * Keeps translations in memory, read from XLIFF files and flat JSON language files found directly
 * in one folder, and reloads them when file-system watchers report changes there. Each language
 * has three dictionaries: XLIFF entries in _unmergedLanguages, JSON entries in _languages, and a
 * lookup copy in _mergedLanguages, where JSON values override XLIFF values under the same key.
 * Every load or delete ends in RegenerateMergedLanguageFile, which rebuilds that copy and raises
 * Changed. Lookups read only the merged copy, trying the full locale, then shorter locale
 * prefixes, then the default locale. Failures inside watcher callbacks are reported through
 * Crashed instead of being thrown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using quateza.Sdk.Common.Response;

namespace quateza.Sdk.Localization
{
    public class Localization : IDisposable, ILocalization
    {
        /// <summary>
        /// XLIFF translations per lowercase language, keyed by group id, separator and unit id. A
        /// language needs an entry here before it can get a merged dictionary.
        /// </summary>
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, string>> _unmergedLanguages;
        /// <summary>
        /// JSON translations per lowercase language, keyed by each string token's lowercased JSON
        /// path.
        /// </summary>
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, string>> _languages;
        /// <summary>
        /// Lookup dictionaries built by RegenerateMergedLanguageFile. The whole inner dictionary is
        /// swapped at once, so a reader holding an older instance keeps reading that snapshot.
        /// </summary>
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, string>> _mergedLanguages;

        /// <summary>
        /// Watches the folder for *.xlf files and routes events to the OnXliff* handlers.
        /// </summary>
        private readonly FileSystemWatcher _languageFileSystemWatcher;
        /// <summary>
        /// Watches the folder for files matching LanguageFileSuffix and routes events to the
        /// OnLanguageFile* handlers.
        /// </summary>
        private readonly FileSystemWatcher _xliffFileSystemWatcher;

        private Action<ILocalization> _changed;

        private Action<ILocalization, Exception> _crashed;

        public event Action<ILocalization> Changed
        {
            add => this._changed += value;
            remove => this._changed -= value;
        }

        public event Action<ILocalization, Exception> Crashed
        {
            add => this._crashed += value;
            remove => this._crashed -= value;
        }

        /// <summary>
        /// Put on both sides of the key in the string that Translate returns when no language in
        /// the fallback chain has the key.
        /// </summary>
        public string MissingTranslationMarker => "__QUATEZA_MISSING_TRANSLATION__";

        public Localization(string localizationFolder)
        {
            // The folder must exist when the object is built; a folder that is missing throws
            // before any watcher is created.
            var directoryInfo = new DirectoryInfo(localizationFolder);

            if (!directoryInfo.Exists)
                throw new DirectoryNotFoundException(localizationFolder);

            this._unmergedLanguages = new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>();
            this._languages = new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>();
            this._mergedLanguages = new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>();

            this._languageFileSystemWatcher = new FileSystemWatcher();
            this._xliffFileSystemWatcher = new FileSystemWatcher();

            // Order matters: all XLIFF files load before any JSON file. A JSON file loaded for a
            // language with no XLIFF entry yet produces no merged dictionary. A failing XLIFF file
            // aborts the constructor, while a failing JSON file is only reported through Crashed.
            try
            {
                // Load xliff files
                foreach (var fileInfo in directoryInfo.GetFiles("*.xlf", SearchOption.TopDirectoryOnly))
                    this.LoadXliffContents(fileInfo.FullName);

                this._languageFileSystemWatcher.Path = localizationFolder;
                this._languageFileSystemWatcher.Filter = "*.xlf";
                this._languageFileSystemWatcher.IncludeSubdirectories = false;
                this._languageFileSystemWatcher.Changed += this.OnXliffChanged;
                this._languageFileSystemWatcher.Renamed += this.OnXliffRenamed;
                this._languageFileSystemWatcher.Created += this.OnXliffCreated;
                this._languageFileSystemWatcher.Deleted += this.OnXliffDeleted;
                this._languageFileSystemWatcher.EnableRaisingEvents = true;

                // Load json flat files
                foreach (var fileInfo in directoryInfo.GetFiles(LandingSettings.LanguageFileSuffix, SearchOption.TopDirectoryOnly))
                {
                    try
                    {
                        this.LoadLanguageContents(fileInfo.FullName);
                    }
                    catch (Exception exception)
                    {
                        this.OnCrashed(exception);
                    }
                }

                this._xliffFileSystemWatcher.Path = localizationFolder;
                this._xliffFileSystemWatcher.Filter = LandingSettings.LanguageFileSuffix;
                this._xliffFileSystemWatcher.IncludeSubdirectories = false;
                // This watcher reacts to name, size and last-write changes, so a rewrite that keeps
                // the same size still raises a Changed event for it.
                this._xliffFileSystemWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite;
                this._xliffFileSystemWatcher.Changed += this.OnLanguageFileChanged;
                this._xliffFileSystemWatcher.Renamed += this.OnLanguageFileRenamed;
                this._xliffFileSystemWatcher.Created += this.OnLanguageFileCreated;
                this._xliffFileSystemWatcher.Deleted += this.OnLanguageFileDeleted;
                this._xliffFileSystemWatcher.EnableRaisingEvents = true;
            }
            catch
            {
                // Any failure during setup releases both watchers before the exception reaches the
                // caller, so no half-built instance keeps receiving events.
                this._languageFileSystemWatcher.Dispose();
                this._xliffFileSystemWatcher.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Exceptions thrown by Crashed subscribers are swallowed here, so reporting a failure can
        /// never throw from a watcher callback.
        /// </summary>
        private void OnCrashed(Exception exception)
        {
            try
            {
                this._crashed?.Invoke(this, exception);
            }
            catch
            {
                // We don't care if the crash handler also crashed
            }
        }

        /// <summary>
        /// Matches case-insensitively because every stored key is lowercase. A null languageIso
        /// throws.
        /// </summary>
        public bool HasLanguage(string languageIso)
            => this._mergedLanguages.ContainsKey(languageIso.ToLowerInvariant());

        /// <summary>
        /// Lists only languages that have a merged dictionary, which requires an XLIFF file to have
        /// loaded.
        /// </summary>
        public ICollection<string> AvailableLanguages => this._mergedLanguages.Keys;

        /// <summary>
        /// Handles loss of an XLIFF file by dropping both the XLIFF entries and the merged
        /// dictionary, so the language stops being available even if its JSON entries stay in
        /// _languages. A null or blank name comes from a file name that GetLanguageFromFilename
        /// rejected, and is ignored.
        /// </summary>
        private void OnLanguageXliffFileDeleted(string languageIsoOrFilename)
        {
            if (string.IsNullOrWhiteSpace(languageIsoOrFilename))
                return;
            if (!this._mergedLanguages.TryRemove(languageIsoOrFilename, out _))
                SdkLogging.Log($"Deleted json file but could not remove merged language {languageIsoOrFilename} from localization cache.");

            if (!this._unmergedLanguages.TryRemove(languageIsoOrFilename, out _))
                SdkLogging.Log($"Deleted xliff file but could not remove language {languageIsoOrFilename} from localization cache.");
        }

        /// <summary>
        /// Handles loss of a JSON file by dropping its entries and rebuilding the merged dictionary
        /// from XLIFF alone. If the XLIFF entry is also gone, regeneration only logs.
        /// </summary>
        private void OnLanguageFileDeleted(string languageIsoOrFilename)
        {
            if (string.IsNullOrWhiteSpace(languageIsoOrFilename))
                return;
            if (!this._languages.TryRemove(languageIsoOrFilename, out _))
                SdkLogging.Log($"Deleted json file but could not remove language {languageIsoOrFilename} from localization cache.");

            this.RegenerateMergedLanguageFile(languageIsoOrFilename);
        }

        /// <summary>
        /// Lowercases the name, strips the XLIFF extension, the JSON extension and the
        /// language-file suffix, and checks that the rest is a known culture name. Names that fail
        /// that check, resolve to the invariant culture, or resolve to a user-custom culture that
        /// reports the invariant's three-letter name "IVL" give null. Callers treat null as "not a
        /// language file".
        /// </summary>
        public static string GetLanguageFromFilename(string filename)
        {
            var cultureString = filename.ToLowerInvariant()
                .Replace(LandingSettings.XliffExtension, string.Empty)
                .Replace(LandingSettings.JsonExtension, string.Empty)
                .Replace(LandingSettings.LanguageFileSuffix, string.Empty);

            try
            {
                var culture = CultureInfo.GetCultureInfo(cultureString);

                if ((culture.CultureTypes & CultureTypes.UserCustomCulture) == CultureTypes.UserCustomCulture &&
                    String.Equals("IVL", culture.ThreeLetterWindowsLanguageName))
                {
                    return null;
                }

                if (culture.LCID == CultureInfo.InvariantCulture.LCID)
                {
                    return null;
                }
            }
            catch (CultureNotFoundException)
            {
                return null;
            }

            return cultureString.ToLowerInvariant();
        }

        private void LoadXliffContents(string fileName)
        {
            var state = new FileReference { SourcePath = fileName };
            var fileInfo = new FileInfo(fileName);
            var language = Localization.GetLanguageFromFilename(fileInfo.Name);

            if (language == null)
            {
                SdkLogging.Log($"Ignoring culture-specific xliff file {fileInfo.Name}. It doesn't seem to have a locale after the first dash.");
                return;
            }

            // A reload reuses the language's existing dictionary and clears it in place, so units
            // removed from the file vanish. Lookups are unaffected until regeneration, because the
            // merged dictionary is a separate copy.
            var languageDictionary = this._unmergedLanguages.AddOrUpdate(
                language,
                s => new ConcurrentDictionary<string, string>(),
                (arg1, arg2) =>
                {
                    arg2.Clear();
                    return arg2;
                });

            // Allows 10 retries after the first attempt, for files another process may still be
            // writing.
            var root = Localization.LoadXmlSecurely(10, ref state);

            var nsManager = new XmlNamespaceManager(new NameTable());
            nsManager.AddNamespace(LandingSettings.XliffNamespacePrefix, LandingSettings.XliffNamespace);

            var xKeyNamespace = (XNamespace) LandingSettings.XliffNamespace;
            // Only trans-units inside a group under file/body are read, relative to the root
            // element. Units placed directly in the body are not picked up.
            var resources = root.XPathSelectElements(
                $"{LandingSettings.XliffNamespacePrefix}:file/{LandingSettings.XliffNamespacePrefix}:body/{LandingSettings.XliffNamespacePrefix}:group/{LandingSettings.XliffNamespacePrefix}:trans-unit",
                nsManager);

            foreach (var resource in resources)
            {
                var translation = resource.Element(xKeyNamespace + LandingSettings.XliffTargetName)?.Value;
                // Rewrites the link-related markup in the target text before storing it.
                translation = translation?
                    .Replace(LandingSettings.HrefStartFirst, LandingSettings.HrefReplacement)
                    .Replace(LandingSettings.TargetStart, LandingSettings.TargetReplacement)
                    .Replace(LandingSettings.HrefEnd, LandingSettings.HrefEndReplacement);

                // Units with a missing or blank target are skipped, so lookups for that key fall
                // back to the next locale.
                if (string.IsNullOrWhiteSpace(translation))
                    continue;

                // The key is built the same way as GetKey, so lookups find these entries. A group
                // without an id contributes an empty string, and a later unit with the same key
                // replaces an earlier one.
                languageDictionary.AddOrUpdate(
                    (resource.Parent?.Attribute(LandingSettings.XliffIdName)?.Value + LandingSettings.KeySeparator +
                     resource.Attribute(LandingSettings.XliffIdName)?.Value).ToLowerInvariant(),
                    translation, (s, s1) => translation);
            }

            this.RegenerateMergedLanguageFile(language);
        }

        /// <summary>
        /// Mirrors LoadXliffContents for JSON files. The state struct carries the language's
        /// dictionary, so ParseJsonTree writes straight into _languages.
        /// </summary>
        private void LoadLanguageContents(string fileName)
        {
            // Get the language from the file name
            var state = new LanguageFile { FilePath = fileName };
            var fileInfo = new FileInfo(fileName);
            var language = Localization.GetLanguageFromFilename(fileInfo.Name);
            if (language == null)
            {
                SdkLogging.Log($"Ignoring culture-specific language file {fileInfo.Name}. It doesn't seem to have a locale after the first dash.");
                return;
            }

            // Create JSON flat key file, discard cached entries
            state.Translations = this._languages.AddOrUpdate(
                language,
                s => new ConcurrentDictionary<string, string>(),
                (arg1, arg2) =>
                {
                    arg2.Clear();
                    return arg2;
                });

            // Open file
            var jsonContent = Localization.ReadTextFileSecurely(3, ref state);
            var root = JObject.Parse(jsonContent);

            // Iterate over json resources
            Localization.ParseJsonTree(root, ref state);

            this.RegenerateMergedLanguageFile(language);
        }

        /// <summary>
        /// The merged dictionary starts as a copy of the XLIFF entries, and the JSON entries then
        /// overwrite matching keys. For example, XLIFF {a: "x", b: "y"} plus JSON {b: "z"} gives
        /// {a: "x", b: "z"}. Changed fires after every successful rebuild, including on watcher
        /// threads. Exceptions from its handlers are swallowed.
        /// </summary>
        private void RegenerateMergedLanguageFile(string language)
        {
            // With no XLIFF entries, nothing is built and any existing merged dictionary is left
            // as it is.
            if (!this._unmergedLanguages.ContainsKey(language))
            {
                SdkLogging.Log($"Insufficient information to regenerate language file for language '{language}', some information was missing.");
                return;
            }

            var xliff = this._unmergedLanguages[language];
            var flat = this._languages.ContainsKey(language) ? this._languages[language] : null;
            var merged = new ConcurrentDictionary<string, string>(xliff);

            if (flat != null)
                foreach (var entry in flat)
                    merged.AddOrUpdate(entry.Key, delegate { return entry.Value; }, (s, s1) => entry.Value);

            this._mergedLanguages.AddOrUpdate(language, delegate { return merged; }, delegate { return merged; });
            try
            {
                this._changed?.Invoke(this);
            }
            catch
            {
                // We don't care if the change handler also crashed
            }
        }

        /// <summary>
        /// Every stored and looked-up key goes through the same lowercasing, so "Menu" and "Save"
        /// match an entry stored as "menu" + separator + "save".
        /// </summary>
        public static string GetKey(string groupId, string id)
            => (groupId + LandingSettings.KeySeparator + id).ToLowerInvariant();

        /// <summary>
        /// Returns false, with result null, when the language has no merged dictionary. The
        /// assignment inside the comparison sets result and also yields false.
        /// </summary>
        public bool TryGetValue(string lang, string groupId, string id, out string result)
        {
            lang = lang.ToLowerInvariant();
            return this._mergedLanguages.ContainsKey(lang)
                ? this._mergedLanguages[lang].TryGetValue(GetKey(groupId, id), out result)
                : (result = null) != null;
        }

        /// <summary>
        /// For "de-CH" the chain is "de-CH", "de", then DefaultLocale. Each miss except the last is
        /// logged with the next candidate. The last miss stores the marker string. Format arguments
        /// are applied to whichever string was chosen, including the marker.
        /// </summary>
        public string Translate(string lang, string groupId, string id, params object[] formatParams)
        {
            var key = GetKey(groupId, id);

            var result = string.Empty;
            var split = new List<string>();
            split.AddRange(Localization.SplitLocaleKey(lang));
            split.Add(LandingSettings.DefaultLocale);

            for (var i = 0; i < split.Count; i++)
            {
                if (this.TryGetValue(split[i].ToLowerInvariant(), groupId, id, out result))
                    break;
                if (i < split.Count - 1)
                {
                    SdkLogging.Log(
                        "Translation for key " + key +
                        " not found in language " + split[i] + (i < split.Count - 1 ? $" falling back to {split[i + 1]}" : null));
                    continue;
                }
                result = this.MissingTranslationMarker + "_" + key + "_" + this.MissingTranslationMarker;
            }

            // Format string when needed
            if (formatParams.Length == 0)
                return result;

            try
            {
                // A string that does not fit the arguments, such as "{1}" with one argument, is
                // logged and returned unformatted rather than thrown.
                return string.Format(result, formatParams);
            }
            catch (FormatException ex)
            {
                SdkLogging.Log("Language string '" + result + "' for key " + key +
                               " could not be formatted with formatParams: " + string.Join(", ", formatParams), ex);
                return result;
            }
        }

        public string T(string lang, string groupId, string id, params object[] formatParams) => this.Translate(lang, groupId, id, formatParams);

        /// <summary>
        /// Hands the marker a callback that translates with the language fixed, turning the
        /// marker's parameters into an object array for Translate.
        /// </summary>
        public string TranslateMarked(string lang, TranslationMarker translationMarker) =>
            translationMarker.GetLocalization((groupId, id, param1) => this.Translate(lang, groupId, id, param1.ToArray<object>()));

        /// <summary>
        /// Returns the id parts of keys under the group prefix. For group "Menu" and key "menu" +
        /// separator + "save", it yields "save". An unknown language gives an empty list.
        /// </summary>
        public List<string> GetAllKeysForGroup(string lang, string groupId)
        {
            lang = lang.ToLowerInvariant();
            if (!this._mergedLanguages.ContainsKey(lang))
                return new List<string>();
            var groupPrefix = (groupId + LandingSettings.KeySeparator).ToLowerInvariant();

            return this._mergedLanguages[lang]
                .Where(entry => entry.Key.StartsWith(groupPrefix))
                .Select(entry => entry.Key.Substring(groupPrefix.Length))
                .ToList();
        }

        /// <summary>
        /// Stops file monitoring only; the loaded dictionaries stay readable afterwards.
        /// </summary>
        public void Dispose()
        {
            this._languageFileSystemWatcher?.Dispose();
            this._xliffFileSystemWatcher?.Dispose();
        }

        /// <summary>
        /// Builds the fallback list, longest first. For "de-CH-x", parts is [de, CH, x], so index 1
        /// joins "de" and "CH" with FallbackSeperator, index 2 holds "de", and index 0 keeps the
        /// original key. An empty or dash-only key yields no parts, so the assignment to result[0]
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static string[] SplitLocaleKey(string localeKey)
        {
            var parts = localeKey.Split(new[] {'-'}, StringSplitOptions.RemoveEmptyEntries);
            var result = new string[parts.Length];

            if (parts.Length > 1)
                for (var i = parts.Length - 1; i > 0; i--)
                    result[parts.Length - i] = string.Join(LandingSettings.FallbackSeperator, parts.Take(i));
            result[0] = localeKey;

            return result;
        }

        private void OnXliffChanged(object sender, FileSystemEventArgs eventArgs)
        {
            try
            {
                this.LoadXliffContents(eventArgs.FullPath);
            }
            catch (Exception ex)
            {
                this.OnCrashed(ex);
            }
        }

        /// <summary>
        /// A rename is handled as a delete of the old language followed by a load of the new name.
        /// Renaming to a non-language name therefore just removes the language.
        /// </summary>
        private void OnXliffRenamed(object sender, RenamedEventArgs eventArgs)
        {
            try
            {
                var oldLanguageName = GetLanguageFromFilename(eventArgs.OldName);
                this.OnLanguageXliffFileDeleted(oldLanguageName);
                this.LoadXliffContents(eventArgs.FullPath);
            }
            catch (Exception ex)
            {
                this.OnCrashed(ex);
            }
        }

        private void OnXliffCreated(object sender, FileSystemEventArgs eventArgs)
        {
            try
            {
                this.LoadXliffContents(eventArgs.FullPath);
            }
            catch (Exception ex)
            {
                this.OnCrashed(ex);
            }
        }

        /// <summary>
        /// Uses the bare file name, because GetLanguageFromFilename expects a name and the file can
        /// no longer be read.
        /// </summary>
        private void OnXliffDeleted(object sender, FileSystemEventArgs eventArgs)
        {
            try
            {
                var languageName = GetLanguageFromFilename(eventArgs.Name);
                this.OnLanguageXliffFileDeleted(languageName);
            }
            catch (Exception ex)
            {
                this.OnCrashed(ex);
            }
        }

        private void OnLanguageFileChanged(object sender, FileSystemEventArgs eventArgs)
        {
            try
            {
                this.LoadLanguageContents(eventArgs.FullPath);
            }
            catch (Exception ex)
            {
                this.OnCrashed(ex);
            }
        }

        /// <summary>
        /// Same delete-then-load sequence as OnXliffRenamed, applied to the JSON dictionaries.
        /// </summary>
        private void OnLanguageFileRenamed(object sender, RenamedEventArgs eventArgs)
        {
            try
            {
                var oldLanguageName = GetLanguageFromFilename(eventArgs.OldName);
                this.OnLanguageFileDeleted(oldLanguageName);
                this.LoadLanguageContents(eventArgs.FullPath);
            }
            catch (Exception ex)
            {
                this.OnCrashed(ex);
            }
        }

        private void OnLanguageFileCreated(object sender, FileSystemEventArgs eventArgs)
        {
            try
            {
                this.LoadLanguageContents(eventArgs.FullPath);
            }
            catch (Exception ex)
            {
                this.OnCrashed(ex);
            }
        }

        private void OnLanguageFileDeleted(object sender, FileSystemEventArgs eventArgs)
        {
            try
            {
                var languageName = GetLanguageFromFilename(eventArgs.Name);
                this.OnLanguageFileDeleted(languageName);
            }
            catch (Exception ex)
            {
                this.OnCrashed(ex);
            }
        }

        /// <summary>
        /// DTD content is ignored and no resolver is set, so external entities and references are
        /// not fetched. Only IOException is retried, each time after 100 ms, through recursion with
        /// a decreasing count. Parse errors propagate at once.
        /// </summary>
        private static XElement LoadXmlSecurely(int retries, ref FileReference state)
        {
            XElement root;
            try
            {
                var settings = new XmlReaderSettings
                {
                    DtdProcessing = DtdProcessing.Ignore,
                    XmlResolver = null,
                    IgnoreWhitespace = true
                };
                using (var stream = File.OpenRead(state.SourcePath))
                using (var reader = XmlReader.Create(stream, settings))
                {
                    root = XElement.Load(reader);
                }
                return root;
            }
            catch (IOException)
            {
                if (retries <= 0)
                    throw;
                const int sleepTime = 100;
                Thread.Sleep(sleepTime);
                return LoadXmlSecurely(retries - 1, ref state);
            }
        }

        private struct FileReference
        {
            public string SourcePath;
        }

        /// <summary>
        /// Unlike LoadXmlSecurely, any exception is retried here, and retries counts total attempts
        /// rather than extra ones.
        /// </summary>
        private static string ReadTextFileSecurely(
            int retries, ref LanguageFile state)
        {
            var securedFileContents = String.Empty;

            for (int i = 0;; i++) // infinite loop
            {
                try
                {
                    securedFileContents = File.ReadAllText(state.FilePath);
                    break;
                }
                catch
                {
                    if (i + 1 >= retries) throw;
                    Thread.Sleep(100);
                }
            }

            return securedFileContents;
        }

        /// <summary>
        /// Visits every token depth-first and stores only string values, keyed by their lowercased
        /// JSON path. {"Menu":{"Save":"x"}} stores "menu.save"; array items get paths such as
        /// "list[0]". These entries are found by lookups only when GetKey produces the same text.
        /// </summary>
        private static void ParseJsonTree(
            JToken token, ref LanguageFile state)
        {
            if (token.Type == JTokenType.String)
            {
                state.Translations.AddOrUpdate(
                    (token.Path ?? string.Empty).ToLowerInvariant(),
                    token.Value<string>(),
                    (arg1, arg2) => token.Value<string>());
            }

            foreach (var child in token.Children())
                ParseJsonTree(child, ref state);
        }

        /// <summary>
        /// Passed by ref through the loading helpers. Translations points at the dictionary held in
        /// _languages, so the struct never owns a separate copy.
        /// </summary>
        private struct LanguageFile
        {
            public string FilePath;
            public ConcurrentDictionary<string, string> Translations;
        }
    }
}
