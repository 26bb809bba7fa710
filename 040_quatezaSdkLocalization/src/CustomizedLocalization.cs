using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace quateza.Sdk.Localization
{
    public class CustomizedLocalization : ILocalization
    {
        private readonly Localization baseLocalization;
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, string>> customTranslations =
            new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>();
        private readonly IEnumerable<string> customizablePrefixes;
        private Action<ILocalization> changedHandlers;
        private Action<ILocalization, Exception> crashedHandlers;

        /// <summary>
        /// Creates a CustomizedLocalization with customized localization files and a default localization which is used as a fallback
        /// </summary>
        /// <param name="defaultLocalization">The default localization that serves as fallback</param>
        /// <param name="localizationFiles">A list of customized localization file</param>
        /// <param name="customizableGroups">Which localization groups or keys are customizable</param>
        /// <param name="crashed">Action that is called when an error occurs while reading the localization files</param>
        public CustomizedLocalization(Localization defaultLocalization, IEnumerable<FileInfo> localizationFiles,
            IEnumerable<string> customizableGroups, Action<ILocalization, Exception> crashed)
        {
            baseLocalization = defaultLocalization ??
                 throw new ArgumentException("Cannot create CustomizableLocalization without a default localization");
            customizablePrefixes = customizableGroups;
            // The crashed action is stored before any file is loaded so errors raised during
            // construction already reach it.
            crashedHandlers = crashed;

            // load customization files
            foreach (var file in localizationFiles)
            {
                // Each file is loaded on its own; a parse or read failure is reported through
                // Crashed and the next file is still processed.
                try
                {
                    LoadFile(file.FullName);
                }
                catch (Exception ex)
                {
                    RaiseCrashed(new Exception("Error while trying to parse localization file " + file.Name + ": ", ex));
                }
            }

        }

        public event Action<ILocalization> Changed
        {
            add
            {
                Action<ILocalization> action;
                var currentAction = changedHandlers;
                do
                {
                    action = currentAction;
                    var newAction = (Action<ILocalization>) Delegate.Combine(action, value);
                    // Lock-free subscribe: the combined delegate is written only if no other
                    // thread changed the field since it was read; otherwise the loop retries with
                    // the value it found, so no concurrent subscription is lost.
                    currentAction = Interlocked.CompareExchange(ref changedHandlers, newAction, action);
                } while (currentAction != action);
            }
            remove
            {
                Action<ILocalization> action;
                var currentAction = changedHandlers;
                do
                {
                    action = currentAction;
                    var newAction = (Action<ILocalization>) Delegate.Remove(action, value);
                    // Same compare-and-swap retry as in add; removing a handler that was never
                    // added leaves the list unchanged.
                    currentAction = Interlocked.CompareExchange(ref changedHandlers, newAction, action);
                } while (currentAction != action);
            }
        }

        public event Action<ILocalization, Exception> Crashed
        {
            add
            {
                Action<ILocalization, Exception> action;
                var currentAction = crashedHandlers;
                do
                {
                    action = currentAction;
                    var newAction = (Action<ILocalization, Exception>)Delegate.Combine(action, value);
                    // Compare-and-swap retry so concurrent subscriptions to Crashed cannot
                    // overwrite one another.
                    currentAction = Interlocked.CompareExchange(ref crashedHandlers, newAction, action);
                } while (currentAction != action);
            }
            remove
            {
                Action<ILocalization, Exception> action;
                var currentAction = crashedHandlers;
                do
                {
                    action = currentAction;
                    var newAction = (Action<ILocalization, Exception>)Delegate.Remove(action, value);
                    // Same retry loop as in add, applied to removal.
                    currentAction = Interlocked.CompareExchange(ref crashedHandlers, newAction, action);
                } while (currentAction != action);
            }
        }

        private bool IsCustomizable(string path)
        {
            if (string.IsNullOrEmpty(path) || customizablePrefixes == null)
            {
                return false;
            }

            // A path counts as customizable when it starts with any configured prefix, compared
            // case-insensitively; with no prefixes configured nothing is customizable.
            return customizablePrefixes.Any(s => path.StartsWith(s, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Carries the target dictionary through the recursive read; passed by ref so the copy is
        /// not duplicated per call.
        /// </summary>
        private struct LanguageContext
        {
            public CustomizedLocalization owner;
            public ConcurrentDictionary<string, string> entries;
        }

        private void LoadFile(string filepath)
        {
            var localization = new LanguageContext();

            localization.owner = this;

            //parse the filename and determine the language this localization is for
            var filename = Path.GetFileName(filepath);
            var language = Localization.GetLanguageFromFilename(filename);

            if (language == null)
            {
                SdkLogging.Log($"Cannot parse filename '{filename}' correctly - skipping this file.");
                return;
            }

            // Only languages already known to the default localization can be customized; files
            // for other languages are skipped and reported only in the log.
            if (!HasLanguage(language))
            {
                SdkLogging.Log($"Cannot find English base translation for '{language}' - skipping this file.");
                return;
            }

            // An existing dictionary for this language is emptied and reused rather than replaced,
            // so a second file for the same language discards entries loaded from the first file
            // before its own are read.
            localization.entries = customTranslations.AddOrUpdate(language, s => new ConcurrentDictionary<string, string>(),
                (s, dictionary) =>
                {
                    dictionary.Clear();
                    return dictionary;
                });

            //read localization json and put the found translations in the ConcurrentDictionary

            var obj = JObject.Parse(File.ReadAllText(filepath));
            ReadTokens(obj, ref localization);
        }

        private void ReadTokens(JToken token, ref LanguageContext localization)
        {
            // Only string leaves are stored; objects and arrays are walked recursively so every
            // nested string is visited with its full JSON path.
            if (token.Type == JTokenType.String)
            {
                // Is the key in a customizable part of the localization files?
                if (IsCustomizable(token.Path))
                {
                    string value = token.Value<string>();
                    // Keys are stored lowercased so lookups can match regardless of the casing
                    // used in the file; a later duplicate path replaces the earlier value.
                    localization.entries.AddOrUpdate((token.Path ?? string.Empty).ToLowerInvariant(), token.Value<string>(), (s, s1) => value);
                }
            }

            foreach (var child in token.Children())
            {
                ReadTokens(child, ref localization);
            }
        }

        private void RaiseCrashed(Exception exc)
        {
            // Exceptions thrown by listeners are swallowed so that one failing file or handler
            // does not abort loading of the remaining files in the constructor.
            try
            {
                // The field is copied to a local before the null check so a concurrent unsubscribe
                // cannot null it between the check and the call.
                var actualAction = crashedHandlers;
                if (actualAction != null)
                {
                    actualAction(this, exc);
                }
            }
            catch
            {
                // ignored
            }
        }

        #region Localization

        /// <summary>
        /// Checks if this localization has the specified language
        /// </summary>
        /// <param name="languageIso">ISO 639-1 code of the language to check</param>
        public bool HasLanguage(string languageIso) => ((Localization)baseLocalization).HasLanguage(languageIso);

        /// <summary>
        /// Provides a list of languages, this localization provides
        /// </summary>
        public ICollection<string> AvailableLanguages => ((Localization)baseLocalization).AvailableLanguages;

        public bool TryGetValue(string lang, string groupId, string id, out string result)
        {
            // Custom translations are keyed by lowercased language code, matching how they were
            // stored when files were loaded.
            lang = lang.ToLowerInvariant();
            var key = Localization.GetKey(groupId, id);

            // Is there a export for that language
            if (customTranslations.ContainsKey(lang))
            {
                // Is the value in the customized localization
                if (customTranslations[lang].ContainsKey(key))
                {
                    // A custom entry takes precedence; the default localization is consulted only
                    // when the language or key has no custom value.
                    return customTranslations[lang].TryGetValue(key, out result);
                }
            }
            // Search in the default localization
            return baseLocalization.TryGetValue(lang, groupId, id, out result);
        }

        /// <summary>
        /// Gets a localized value for the specified key and language. If the value does not exist, the id is returned
        /// </summary>
        /// <param name="lang">The ISO 639-1 code of the language</param>
        /// <param name="groupId">The groupId to search in</param>
        /// <param name="id">The id for which to retrieve the localized value</param>
        /// <param name="formatParams">The format parameters to insert into the localized result string</param>
        public string Translate(string lang, string groupId, string id, params object[] formatParams)
        {
            var key = Localization.GetKey(groupId, id);
            var result = string.Empty;
            if (!TryGetValue(lang, groupId, id, out result))
            {
                //id was not found, try fallback to main language
                lang = lang.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries)[0];
                if (!TryGetValue(lang, groupId, id, out result))
                {
                    SdkLogging.Log($"No translation found for id '{key}' in language '{lang}'");

                    //id was also not found in the main language, finally try fallback to English
                    lang = global::StringResources.GetString(-1464082558);
                    if (!TryGetValue(lang, groupId, id, out result))
                    {
                        // The missing-marker text surrounds the key so untranslated entries stand
                        // out in the interface.
                        result = baseLocalization.MissingTranslationMarker + ": " + key + ": " + baseLocalization.MissingTranslationMarker;
                        SdkLogging.Log($"No English translation found for id '{key}'");
                    }
                }
            }

            //there are format params specified, so call Format
            if (formatParams.Length == 0)
            {
                return result;
            }

            try
            {
                return string.Format(result, formatParams);
            }
            catch (FormatException ex)
            {
                SdkLogging.Log(
                    $"Format string {result} error: {key} does not match the format parameters specified: {string.Join(", ", formatParams)}",
                    ex);

                // On a mismatch between placeholders and parameters the unformatted text is
                // returned instead of throwing.
                return result;
            }
        }

        /// <summary>
        /// Gets a localized version of the text the specified TranslationMarker refers to using the specified ISO 639-1 language code
        /// </summary>
        /// <param name="lang">The ISO 639-1 code of the language</param>
        /// <param name="translationMarker">The TranslationMarker which contains the group and key id plus value parameters to replace</param>
        public string TranslateMarked(string lang, TranslationMarker translationMarker)
        {
            return translationMarker.GetLocalization(
                (groupId, key, values) => Translate(lang, groupId, key, values.ToArray<object>()));
        }

        public List<string> GetAllKeysForGroup(string lang, string groupId)
        {
            lang = lang.ToLowerInvariant();

            // Only custom entries are listed; keys present solely in the default localization are
            // not included.
            if (!customTranslations.ContainsKey(lang))
                return new List<string>();

            // Only keys beginning with the group id followed by '/' are returned, with that prefix
            // removed; a language without custom entries yields an empty list.
            var groupKey = (groupId + System.IO.Path.AltDirectorySeparatorChar).ToLowerInvariant();
            return customTranslations[lang].Where(kvp => kvp.Key.StartsWith(groupKey)).Select(kvp => kvp.Key.Substring(groupKey.Length))
                .ToList();
        }

        /// <summary>
        /// Holds no unmanaged resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
