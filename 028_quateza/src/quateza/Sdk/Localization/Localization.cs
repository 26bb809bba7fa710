namespace quateza.Sdk.Localization
{
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

using Newtonsoft.Json.Linq;

public class Localization : IDisposable, ILocalization
{
    private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, string>> languagesAndTranslationsToTreeMap;
    private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, string>> languagesAndFilenameToOverrideMap;
    private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, string>> languagesAndTranslationsMerged;

    private readonly FileSystemWatcher fileSystemWatcherForLocalizationJson;

    private readonly FileSystemWatcher fileSystemWatcherForLocalizationXliff;

    private Action<ILocalization> changed;

    private Action<ILocalization, Exception> crashed;

    public Localization(string localizationFolder)
    {
        DirectoryInfo localizationFolderInfo = new DirectoryInfo(localizationFolder);
        if (!localizationFolderInfo.Exists)
        {
            throw new DirectoryNotFoundException(localizationFolder);
        }

        this.languagesAndTranslationsToTreeMap = new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>();
        this.languagesAndFilenameToOverrideMap = new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>();
        this.languagesAndTranslationsMerged = new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>();

        this.fileSystemWatcherForLocalizationJson = new FileSystemWatcher();
        this.fileSystemWatcherForLocalizationXliff = new FileSystemWatcher();
        try
        {
            foreach (FileInfo file in localizationFolderInfo.GetFiles("translationsMap.*.json", SearchOption.TopDirectoryOnly))
            {
                this.LoadAndParseTranslationsMap(file.FullName);
            }

            this.fileSystemWatcherForLocalizationJson.Path = localizationFolder;
            this.fileSystemWatcherForLocalizationJson.Filter = "translationsMap.*.json";
            this.fileSystemWatcherForLocalizationJson.IncludeSubdirectories = false;
            this.fileSystemWatcherForLocalizationJson.Changed += this.ListenerForTranslationsMap_Changed;
            this.fileSystemWatcherForLocalizationJson.Renamed += this.ListenerForTranslationsMap_Renamed;
            this.fileSystemWatcherForLocalizationJson.Created += this.ListenerForTranslationsMap_Created;
            this.fileSystemWatcherForLocalizationJson.Deleted += this.ListenerForTranslationsMap_Deleted;
            // Events can start arriving as soon as this is set, while the constructor is still
            // running.
            this.fileSystemWatcherForLocalizationJson.EnableRaisingEvents = true;

            // A failing file of this kind is reported through Crashed and skipped, so one bad file
            // does not stop construction. Failures in the loop above do abort construction.
            foreach (FileInfo file in localizationFolderInfo.GetFiles("translations.*.xliff", SearchOption.TopDirectoryOnly))
            {
                try
                {
                    this.LoadAndParseXliff(file.FullName);
                }
                catch (Exception ex)
                {
                    this.ReportCrash(ex);
                }
            }

            this.fileSystemWatcherForLocalizationXliff.Path = localizationFolder;
            this.fileSystemWatcherForLocalizationXliff.Filter = "translations.*.xliff";
            this.fileSystemWatcherForLocalizationXliff.IncludeSubdirectories = false;
            // Name, size and last-write changes raise Changed here, so a save that leaves the size
            // the same still raises a Changed event for this watcher.
            this.fileSystemWatcherForLocalizationXliff.NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite;
            this.fileSystemWatcherForLocalizationXliff.Changed += this.ListenerForTranslations_Changed;
            this.fileSystemWatcherForLocalizationXliff.Renamed += this.ListenerForTranslations_Renamed;
            this.fileSystemWatcherForLocalizationXliff.Created += this.ListenerForTranslations_Created;
            this.fileSystemWatcherForLocalizationXliff.Deleted += this.ListenerForTranslations_Deleted;
            this.fileSystemWatcherForLocalizationXliff.EnableRaisingEvents = true;
        }
        catch
        {
            this.fileSystemWatcherForLocalizationJson.Dispose();
            this.fileSystemWatcherForLocalizationXliff.Dispose();
            throw;
        }
    }

    public event Action<ILocalization> Changed
    {
        add
        {
            // Lock-free add. Combine and swap are retried until no other thread has replaced the
            // delegate in between, so concurrent subscribers are never lost.
            Action<ILocalization> initial;
            Action<ILocalization> updated;
            do
            {
                initial = this.changed;
                updated = (Action<ILocalization>)Delegate.Combine(initial, value);
            }
            while (!ReferenceEquals(Interlocked.CompareExchange(ref this.changed, updated, initial), initial));
        }

        remove
        {
            // Lock-free remove, using the same compare-and-swap retry as add.
            Action<ILocalization> initial;
            Action<ILocalization> updated;
            do
            {
                initial = this.changed;
                updated = (Action<ILocalization>)Delegate.Remove(initial, value);
            }
            while (!ReferenceEquals(Interlocked.CompareExchange(ref this.changed, updated, initial), initial));
        }
    }

    public event Action<ILocalization, Exception> Crashed
    {
        add
        {
            // Same compare-and-swap pattern as Changed.
            Action<ILocalization, Exception> initial;
            Action<ILocalization, Exception> updated;
            do
            {
                initial = this.crashed;
                updated = (Action<ILocalization, Exception>)Delegate.Combine(initial, value);
            }
            while (!ReferenceEquals(Interlocked.CompareExchange(ref this.crashed, updated, initial), initial));
        }

        remove
        {
            // Same compare-and-swap pattern as Changed.
            Action<ILocalization, Exception> initial;
            Action<ILocalization, Exception> updated;
            do
            {
                initial = this.crashed;
                updated = (Action<ILocalization, Exception>)Delegate.Remove(initial, value);
            }
            while (!ReferenceEquals(Interlocked.CompareExchange(ref this.crashed, updated, initial), initial));
        }
    }

    public string MissingTranslationMarker => "_MISSING_TRANSLATION_";

    /// <summary>
    /// Handler exceptions are swallowed here because this runs on watcher threads and inside catch
    /// blocks, where another throw would go unobserved or escape.
    /// </summary>
    private void ReportCrash(Exception ex)
    {
        try
        {
            this.crashed?.Invoke(this, ex);
        }
        catch
        {
        }
    }

    /// <inheritdoc />
    public bool HasLanguage(string languageIso)
    {
        return this.languagesAndTranslationsMerged.ContainsKey(languageIso.ToLowerInvariant());
    }

    /// <summary>
    /// List all loaded languages
    /// </summary>
    public ICollection<string> AvailableLanguages => this.languagesAndTranslationsMerged.Keys;

    /// <summary>
    /// Removes the loaded translations and the merged translations of the given language.
    /// </summary>
    /// <param name="languageIso">Iso code of the language.</param>
    private void UnLoadTranslationsMap(string languageIso)
    {
        if (string.IsNullOrWhiteSpace(languageIso))
        {
            return;
        }

        // remove the language from the merged list
        if (!this.languagesAndTranslationsMerged.TryRemove(languageIso, out _))
        {
            SdkLogging.Log("No override for " + languageIso + " that could be removed", null);
        }

        // remove the localization loaded language
        if (!this.languagesAndTranslationsToTreeMap.TryRemove(languageIso, out _))
        {
            SdkLogging.Log("No localization available to remove for language " + languageIso, null);
        }
    }

    /// <summary>
    /// Removes the overrides of the given language and merges the remaining translations of this
    /// language again into the merged hashmap.
    /// </summary>
    /// <param name="languageIso">Iso code of the language.</param>
    /// <param name="deleted">If the overrides file was deleted.</param>
    private void UnLoadTranslationOverrides(string languageIso, bool deleted)
    {
        // don't remove a file, that was never read
        if (string.IsNullOrWhiteSpace(languageIso))
        {
            return;
        }

        // update languagesAndFilenameToOverrideMap to the current state
        if (!this.languagesAndFilenameToOverrideMap.TryRemove(languageIso, out _))
        {
            SdkLogging.Log("No override available to remove for language " + languageIso, null);
        }

        // merge the translation files into the merged hash maps
        this.MergeTranslations(languageIso, deleted);
    }

    /// <summary>
    /// Extracts the language from the name of a translation file.
    /// </summary>
    /// <param name="filename">The name of the translation file.</param>
    /// <returns>A string containing the language. The default language, if the language was not found, or invalid.</returns>
    public static string GetLanguageFromFilename(string filename)
    {
        // Any name that does not give a known culture maps to "en".
        var returnValue = "en";

        // The prefixes and the file extensions are removed from the lowercased name, so their
        // matching is case-insensitive. The rest of the name goes to the culture check as it is.
        var languageOfFile = filename.ToLowerInvariant()
                                     .Replace(".json", string.Empty)
                                     .Replace(".xliff", string.Empty)
                                     .Replace("translationsmap.", string.Empty)
                                     .Replace("translationoverrides.", string.Empty)
                                     .Replace("translations.", string.Empty);
        try
        {
            CultureInfo.GetCultureInfo(languageOfFile);
        }
        catch (CultureNotFoundException)
        {
            return returnValue;
        }

        return languageOfFile.ToLowerInvariant();
    }

    // the following methods load the json and associated xliff files
    private void LoadAndParseTranslationsMap(string filepath)
    {
        var languageOfFile = GetLanguageFromFilename(Path.GetFileName(filepath));

        // An existing table for the language is cleared and reused rather than replaced. Lookups
        // read the separate merged copy, so they are not affected while this table is being
        // refilled.
        var translationsForLanguage = this.languagesAndTranslationsToTreeMap.AddOrUpdate(
            languageOfFile,
            _ => new ConcurrentDictionary<string, string>(),
            (_, existingHashmap) =>
                    {
                        existingHashmap.Clear();

                        return existingHashmap;
                    });

        // Every string leaf is stored under its lowercased JSON path. Non-string values such as
        // numbers or booleans are ignored.
        ParseJsonTreeAppendConcurrentDictionary(JObject.Parse(File.ReadAllText(filepath)), ref translationsForLanguage);

        this.MergeTranslations(languageOfFile, true);
    }

    private void LoadAndParseXliff(string filepath)
    {
        var languageOfFile = GetLanguageFromFilename(Path.GetFileName(filepath));

        // Clearing the existing override table means keys removed from the file do not survive a
        // reload.
        var translationOverrideForLanguage = this.languagesAndFilenameToOverrideMap.AddOrUpdate(
            languageOfFile,
            _ => new ConcurrentDictionary<string, string>(),
            (_, existingHashmap) =>
                    {
                        existingHashmap.Clear();

                        return existingHashmap;
                    });

        // Up to 10 retries, 100 ms apart, which is about one second of waiting for a file another
        // process still holds.
        var root = LoadXDocumentWithRetry(10, filepath);

        var nsmgr = new XmlNamespaceManager(new NameTable());
        nsmgr.AddNamespace("x", "urn:oasis:names:tc:xliff:document:1.1");
        var ns = (XNamespace)"urn:oasis:names:tc:xliff:document:1.1";

        // Only trans-units directly inside a group inside file/body, in the XLIFF 1.1 namespace,
        // are read. Elements in any other namespace are ignored.
        var units = root.XPathSelectElements("x:file/x:body/x:group/x:trans-unit", nsmgr);
        foreach (var unitEntry in units)
        {
            var source = unitEntry.Element(ns + "source")?.Value;

            // convert back the escaped sequences to the original charcter, as xliff only allows to use enitites for ' and ", not for &quot and others
            source = source?.Replace("%lt%", "&lt;").Replace("%amp%", "&amp;").Replace("%quot%", "&quot;");

            // Units with a missing or blank source are skipped, so their keys fall through to the
            // next locale in T.
            if (!string.IsNullOrWhiteSpace(source))
            {
                // The key is "<group id>.<unit id>" lowercased, the same form GetKey builds. A
                // later duplicate key overwrites an earlier one.
                translationOverrideForLanguage.AddOrUpdate((unitEntry.Parent?.Attribute("id")?.Value + "." + unitEntry.Attribute("id")?.Value).ToLowerInvariant(), source, (_, __) => source);
            }
        }

        this.MergeTranslations(languageOfFile, true);
    }

    private void MergeTranslations(string languageOfFile, bool invokeNotify)
    {
        IEnumerator<KeyValuePair<string, string>> iterator;

        // With no tree loaded for this language, its overrides are kept but do not show up in
        // lookups. They are merged in when the tree for that language is next loaded.
        if (!this.languagesAndTranslationsToTreeMap.ContainsKey(languageOfFile))
        {
            SdkLogging.Log("MergeTranslations(" + languageOfFile + ") - unkown language, abort without any action", null);
            return;
        }

        var tree = this.languagesAndTranslationsToTreeMap[languageOfFile];
        var overrides = this.languagesAndFilenameToOverrideMap.ContainsKey(languageOfFile)
                            ? this.languagesAndFilenameToOverrideMap[languageOfFile]
                            : null;

        // The merged table is a new copy, so lookups running on other threads keep using the
        // previous complete table until the swap below.
        var mergedTranslations = new ConcurrentDictionary<string, string>(tree);

        // Override entries replace tree entries with the same key. Keys found only in the
        // overrides are added.
        if (overrides != null)
        {
            iterator = overrides.GetEnumerator();
            try
            {
                while (iterator.MoveNext())
                {
                    var item = iterator.Current;
                    mergedTranslations.AddOrUpdate(item.Key, _ => item.Value, (_, __) => item.Value);
                }
            }
            finally
            {
                iterator.Dispose();
            }
        }

        // updating the information needs to happen no matter if the tree or the overrides where changed
        this.languagesAndTranslationsMerged.AddOrUpdate(
            languageOfFile,
            _ => { return mergedTranslations; },
            (_, __) => { return mergedTranslations; });

        // Exceptions from Changed handlers are swallowed, so a failing subscriber cannot break a
        // reload that has already been applied.
        try
        {
            this.changed?.Invoke(this);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Builds a fully qualified translation key
    /// </summary>
    /// <param name="groupId">group id</param>
    /// <param name="id">translation id / key</param>
    /// <returns>fully qualified translation key in the form groupId.id (all lower-case)</returns>
    public static string GetKey(string groupId, string id)
    {
        // Lowercasing both parts makes lookups case-insensitive, matching the way keys are stored
        // when files are parsed.
        return (groupId + "." + id).ToLowerInvariant();
    }

    public bool TryGetValue(string lang, string groupId, string id, out string result)
    {
        // Language codes are stored lowercased, so lookups lowercase too. A null lang throws here.
        lang = lang.ToLowerInvariant();
        // An unknown language returns false with a null result instead of throwing.
        if (!this.languagesAndTranslationsMerged.ContainsKey(lang))
        {
            result = null;
            return false;
        }

        return this.languagesAndTranslationsMerged[lang].TryGetValue(GetKey(groupId, id), out result);
    }

    public string T(string lang, string groupId, string id, params object[] formatParams)
    {
        // get
        var lookupKey = GetKey(groupId, id);
        var localizedUiString = string.Empty;

        // overrides: Cycle through the keys we should look in
        var localeCascade = new List<string>(SplitLocaleKey(lang)) { "en" };
        for (var idx = 0; idx < localeCascade.Count; idx++)
        {
            if (this.TryGetValue(localeCascade[idx].ToLowerInvariant(), groupId, id, out localizedUiString))
            {
                break;
            }

            // A miss in any catalog but the last only logs and moves on. A miss in the last one
            // produces the marker, e.g. "_MISSING_TRANSLATION___group.key__MISSING_TRANSLATION_".
            if (idx < localeCascade.Count - 1)
            {
                SdkLogging.Log("T: '" + lookupKey + "' not found in catalog '" + localeCascade[idx] + "'. Using next available catalog '" + (idx < localeCascade.Count - 1 ? localeCascade[idx + 1] : null) + "'.", null);
            }
            else
            {
                localizedUiString = this.MissingTranslationMarker + "_" + lookupKey + "_" + this.MissingTranslationMarker;
            }
        }

        // format
        if (formatParams.Length == 0)
        {
            return localizedUiString;
        }
        try
        {
            return string.Format(localizedUiString, formatParams);
        }
        catch (FormatException ex)
        {
            SdkLogging.Log("invalid format detected! value is: " + localizedUiString + " key is " + lookupKey + ", format args are " + string.Join(",", formatParams), ex);
            return localizedUiString;
        }
    }

    public string T(string lang, TranslationMarker translationMarker)
    {
        return translationMarker.GetLocalization((groupId, id, formatParams) => this.T(lang, groupId, id, formatParams.ToArray()));
    }

    public List<string> GetAllKeysForGroup(string lang, string groupId)
    {
        lang = lang.ToLowerInvariant();
        if (!this.languagesAndTranslationsMerged.ContainsKey(lang))
        {
            return new List<string>();
        }

        // The trailing dot keeps group "help" from matching keys of a group "helpx". Returned keys
        // are the lowercased suffixes after the prefix.
        var prefix = (groupId + ".").ToLowerInvariant();
        return ((IDictionary<string, string>)this.languagesAndTranslationsMerged[lang])
            .Where(x => x.Key.StartsWith(prefix))
            .Select(x => x.Key.Substring(prefix.Length))
            .ToList();
    }

    /// <inheritdoc />
    public void Dispose()
    {
        this.fileSystemWatcherForLocalizationJson?.Dispose();
        this.fileSystemWatcherForLocalizationXliff?.Dispose();
    }

    /// <summary>
    /// Splits a locale key into multiple keys, where the first key is the full given key, and the remaining >0 are
    /// successively stripped down versions of the key.
    /// E.g.:
    ///   "en-us" -> {"en-us", "en"}
    ///   "ru-ru-mos" -> {"ru-ru-mos", "ru-ru", "ru"}
    /// </summary>
    /// <param name="localeKey">Key that should be split into fallback keys. Has to be in the form [A-Za-z]{2}(-[A-Za-z]{2})*</param>
    public static string[] SplitLocaleKey(string localeKey)
    {
        // RemoveEmptyEntries drops empty segments, so "de--at" splits into two parts, the same as
        // "de-at".
        var splitted = localeKey.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
        var splitFallback = new string[splitted.Length];
        if (splitted.Length > 1)
        {
            // From longest to shortest, join the array elements
            for (var i = splitted.Length - 1; i > 0; i--)
            {
                splitFallback[(splitted.Length - i)] = string.Join("-", splitted.Take(i));
            }
        }

        // Index 0 keeps the caller's original text, including its case and any empty segments.
        // Only the shorter fallbacks are rebuilt.
        splitFallback[0] = localeKey;
        return splitFallback;
    }

    /// <summary>
    /// Handles events for change, which might happens several times for one single change. This happens partially for
    /// both fs wathchers (json and xliff), and partially for the onCreate style functions.
    /// </summary>
    /// <param name="sender">The origin of the event</param>
    /// <param name="fileEvents">One or two change events for json and xliff files. </param>
    private void ListenerForTranslationsMap_Changed(object sender, FileSystemEventArgs fileEvents)
    {
        try
        {
            this.LoadAndParseTranslationsMap(fileEvents.FullPath);
        }
        catch (Exception ex)
        {
            this.ReportCrash(ex);
        }
    }

    private void ListenerForTranslationsMap_Renamed(object sender, RenamedEventArgs fileEvents)
    {
        try
        {
            // The language of the old name is unloaded before the new name is loaded, so a renamed
            // file does not leave its previous language behind. When both names give the same
            // language, that language is briefly missing.
            var previousIso = GetLanguageFromFilename(fileEvents.OldName);

            this.UnLoadTranslationsMap(previousIso);
            this.LoadAndParseTranslationsMap(fileEvents.FullPath);
        }
        catch (Exception ex)
        {
            this.ReportCrash(ex);
        }
    }

    private void ListenerForTranslationsMap_Created(object sender, FileSystemEventArgs fileEvents)
    {
        try
        {
            this.LoadAndParseTranslationsMap(fileEvents.FullPath);
        }
        catch (Exception ex)
        {
            this.ReportCrash(ex);
        }
    }

    private void ListenerForTranslationsMap_Deleted(object sender, FileSystemEventArgs fileEvents)
    {
        try
        {
            var languageIso = GetLanguageFromFilename(fileEvents.Name);

            this.UnLoadTranslationsMap(languageIso);
        }
        catch (Exception ex)
        {
            this.ReportCrash(ex);
        }
    }

    /// <summary>
    /// Handles events for change, which might happens several times for one single change. This happens partially for
    /// both fs wathchers (json and xliff), and partially for the onCreate style functions.
    /// </summary>
    /// <param name="sender">The origin of the event</param>
    /// <param name="fileEvents">One or two change events for json and xliff files. </param>
    private void ListenerForTranslations_Changed(object sender, FileSystemEventArgs fileEvents)
    {
        try
        {
            this.LoadAndParseXliff(fileEvents.FullPath);
        }
        catch (Exception ex)
        {
            this.ReportCrash(ex);
        }
    }

    private void ListenerForTranslations_Renamed(object sender, RenamedEventArgs fileEvents)
    {
        try
        {
            // Same order as for the translations map: old overrides are dropped and re-merged,
            // then the new file is loaded.
            var previousIso = GetLanguageFromFilename(fileEvents.OldName);

            this.UnLoadTranslationOverrides(previousIso, false);
            this.LoadAndParseXliff(fileEvents.FullPath);
        }
        catch (Exception ex)
        {
            this.ReportCrash(ex);
        }
    }

    private void ListenerForTranslations_Created(object sender, FileSystemEventArgs fileEvents)
    {
        try
        {
            this.LoadAndParseXliff(fileEvents.FullPath);
        }
        catch (Exception ex)
        {
            this.ReportCrash(ex);
        }
    }

    private void ListenerForTranslations_Deleted(object sender, FileSystemEventArgs fileEvents)
    {
        try
        {
            var languageIso = GetLanguageFromFilename(fileEvents.Name);

            this.UnLoadTranslationOverrides(languageIso, true);
        }
        catch (Exception ex)
        {
            this.ReportCrash(ex);
        }
    }

    // File might be opend by other processes, especially if saved inside an IDE. In those cases we want to wait off the lock.
    private static XElement LoadXDocumentWithRetry(int retries, string filePath)
    {
        XElement xdoc;
        try
        {
            xdoc = XElement.Load(filePath);
            return xdoc;
        }
        catch (IOException)
        {
            // Only IOException, such as a sharing lock, is retried. Malformed XML fails on the
            // first attempt.
            if (retries > 0)
            {
                const int retryWaitMillis = 100;
                Thread.Sleep(retryWaitMillis);
                xdoc = LoadXDocumentWithRetry(retries - 1, filePath);
                return xdoc;
            }

            throw;
        }
    }

    // Converts a JSON object to a dictionary. Since this is a tree structore any value can be a "leaf" node and have a value attached.
    // All the entries are then joined with dots.
    // Example JSON file:
    // {
    //     "code": "en",
    //     "text": {
    //         "__GROUP-HELP-OVERVIEW": "Overview"
    //     },
    //     "group": {
    //         "HELP-OVERVIEW": {
    //             "PAD-SIGN": {
    //                 "title": "Sign"
    //             }
    //         }
    //     }
    // }
    // Will result in the dictionary:
    // {
    //     "__GROUP-HELP-OVERVIEW": "Overview"
    //     "GROUP.HELP-OVERVIEW.PAD-SIGN.title": "Sign"
    // }
    // Mostly recursive Method to parse the json tree structure into the dict structure.
    private static void ParseJsonTreeAppendConcurrentDictionary(JToken token, ref ConcurrentDictionary<string, string> d)
    {
        // Strings at any depth are stored, including ones inside arrays, whose paths contain
        // brackets such as "a[0]".
        if (token.Type == JTokenType.String)
        {
            // The root string token has an empty path, which is stored under the empty key.
            d.AddOrUpdate((token.Path ?? string.Empty).ToLowerInvariant(), token.Value<string>(), (_, __) => token.Value<string>());
        }

        foreach (var child in token.Children())
        {
            ParseJsonTreeAppendConcurrentDictionary(child, ref d);
        }
    }
}
}
