/*
 * Layers per-language translation overrides, read from JSON files, over a wrapped default
 * Localization. The constructor reads each file: ReadFile takes the language from the file name,
 * resets that language's override table, and ParseLocalizationData walks the JSON tree to store
 * the string leaves under customizable groups. Lookups check the overrides first and then the
 * default. Translate retries with the language prefix before the first dash, then with "en", and
 * finally builds a missing-translation marker before applying any format parameters.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace quateza.Sdk.Localization {
  public class CustomizedLocalization : ILocalization {
    #region versbose
    private readonly Localization defaultLocalization;
    /// <summary>
    /// The outer key is the language taken from the file name. The inner table maps the lowercased
    /// JSON path of each string leaf to its text.
    /// </summary>
    private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, string>> translations =
        new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>();
    /// <summary>
    /// Each entry is a group prefix, matched case-insensitively against JSON paths. When this is
    /// null, no path is customizable and no overrides are stored.
    /// </summary>
    private readonly IEnumerable<string> _customizableGroups;
    private Action<ILocalization> changed;
    private Action<ILocalization, Exception> crashed;

    /// <summary>
    /// Each accessor reads the field, builds the combined or reduced delegate, and CompareExchange
    /// stores it only if the field still holds the value that was read. Otherwise it retries, so a
    /// subscription made by another thread at the same moment is not lost.
    /// </summary>
    public event Action<ILocalization> Changed {
      add {
        Action<ILocalization> originalValue;
        Action<ILocalization> assumedValue;
        do {
          originalValue = changed;
          var newValue = (Action<ILocalization>)Delegate.Combine(originalValue, value);
          assumedValue = System.Threading.Interlocked.CompareExchange(ref changed, newValue, originalValue);
        } while (assumedValue != originalValue);
      }
      remove {
        Action<ILocalization> originalValue;
        Action<ILocalization> assumedValue;
        do {
          originalValue = changed;
          var newValue = (Action<ILocalization>)Delegate.Remove(originalValue, value);
          assumedValue = System.Threading.Interlocked.CompareExchange(ref changed, newValue, originalValue);
        } while (assumedValue != originalValue);
      }
    }
    /// <summary>
    /// Uses the same compare-exchange loop as Changed. The handler passed to the constructor is the
    /// first subscriber.
    /// </summary>
    public event Action<ILocalization, Exception> Crashed {
      add {
        Action<ILocalization, Exception> originalValue;
        Action<ILocalization, Exception> assumedValue;
        do {
          originalValue = crashed;
          var newValue = (Action<ILocalization, Exception>)Delegate.Combine(originalValue, value);
          assumedValue = System.Threading.Interlocked.CompareExchange(ref crashed, newValue, originalValue);
        } while (assumedValue != originalValue);
      }
      remove {
        Action<ILocalization, Exception> originalValue;
        Action<ILocalization, Exception> assumedValue;
        do {
          originalValue = crashed;
          var newValue = (Action<ILocalization, Exception>)Delegate.Remove(originalValue, value);
          assumedValue = System.Threading.Interlocked.CompareExchange(ref crashed, newValue, originalValue);
        } while (assumedValue != originalValue);
      }
    }
    #endregion

    /// <summary>
    /// Throws ArgumentException when the default is null. Each file is read separately, so a
    /// failing file is reported through Crashed and the remaining files are still loaded.
    /// </summary>
    public CustomizedLocalization(Localization defaultLocalization, IEnumerable<FileInfo> localizationFiles, IEnumerable<string> customizableGroups, Action<ILocalization, Exception> crashed) {
      #region versbose
      if (defaultLocalization == null) {
        throw new ArgumentException("Default localization in CustomizedLocalization is null.");
      }

      this.defaultLocalization = defaultLocalization;
      _customizableGroups = customizableGroups;
      // Set before any file is read, so errors raised during construction reach this handler.
      this.crashed = crashed;
      #endregion

      foreach (var localizationFile in localizationFiles) {
        #region versbose
        try {
        #endregion
          ReadFile(localizationFile.FullName);
        #region versbose
        } catch (Exception ex) {
          InvokeCrashed(new Exception("An exception occured while reading customized localization data from file '" + localizationFile.Name + "'.", ex));
        }
        #endregion
      }
    }

    private bool IsCustomizable(string path) {
      if (string.IsNullOrEmpty(path) || _customizableGroups == null) {
        return false;
      }

      // Matches by prefix only. For example, group "menu" matches the path "Menu.Title" and also
      // "menuBar.x".
      return _customizableGroups.Any(groupId => path.StartsWith(groupId, StringComparison.InvariantCultureIgnoreCase));
    }

    #region public

    private void ReadFile(string filename) {
      var language = Localization.GetLanguageFromFilename(Path.GetFileName(filename));
      if (!HasLanguage(language)) {
        SdkLogging.Log("Unable to load customized localization for language '" + language + "', because it's not implemented. Use another -LanguageIso or check your filename.");
        return;
      }

      // The first file for a language gets a new table. A later file for the same language clears
      // the existing table, so it replaces the earlier entries instead of merging with them.
      ConcurrentDictionary<string, string> translation = translations.AddOrUpdate(
          language,
          addValueFactory: _ => new ConcurrentDictionary<string, string>(),
          updateValueFactory: (_, d) => {
            d.Clear();
            return d;
          });

      // Read and parse errors propagate to the constructor's catch. The table has already been
      // cleared by then, so after a bad file that language's overrides are empty or only partly
      // filled.
      var localizationData = JObject.Parse(File.ReadAllText(filename));
      ParseLocalizationData(localizationData, ref translation);
    }

    /// <summary>
    /// Any exception thrown by a handler is swallowed, so a faulty handler cannot stop the
    /// constructor from reading the next file.
    /// </summary>
    private void InvokeCrashed(Exception ex) {
      try {
        if (crashed != null) {
          crashed(this, ex);
        }
      } catch {
      }
    }

    /// <summary>
    /// Depth-first recursion over every token. Only string tokens whose path passes IsCustomizable
    /// are stored, keyed by the lowercased path. For example, {"Menu":{"Title":"Hi"}} stores
    /// "menu.title" mapped to "Hi".
    /// </summary>
    private void ParseLocalizationData(JToken data, ref ConcurrentDictionary<string, string> translation) {
      if (data.Type == JTokenType.String) {
        if (IsCustomizable(data.Path)) {
          translation.AddOrUpdate(
              key: (data.Path ?? "").ToLowerInvariant(),
              addValue: data.Value<string>(),
              updateValueFactory: (s, s1) => data.Value<string>());
        }
      }

      foreach (var child in data.Children()) {
        ParseLocalizationData(child, ref translation);
      }
    }

    #region Interface Implementation ILocalization

    public bool HasLanguage(string languageIso) {
      #region versbose
      return defaultLocalization.HasLanguage(languageIso);
      #endregion
    }

    public ICollection<string> AvailableLanguages { get { return defaultLocalization.AvailableLanguages; } }

    /// <summary>
    /// An override key present for the lowercased language wins. When none is found, the lowercased
    /// language and the original group and id go to the default localization.
    /// </summary>
    public bool TryGetValue(string lang, string groupId, string id, out string result) {
      lang = lang.ToLowerInvariant();
      var key = Localization.GetKey(groupId, id);

      if (translations.ContainsKey(lang)) {
        if (translations[lang].ContainsKey(key)) {
          return translations[lang].TryGetValue(key, out result);
        }
      }

      return defaultLocalization.TryGetValue(lang, groupId, id, out result);
    }

    public string Translate(string lang, string groupId, string id, params object[] formatParams) {
      var key = Localization.GetKey(groupId, id);
      string strValue;
      // Fallback order, for example with "de-DE": try "de-DE", then "de", then "en", then the
      // marker string. A code without a dash is simply retried unchanged.
      if (!TryGetValue(lang, groupId, id, out strValue)) {
        // Language code probably to specific (i.e. de-DE)
        lang = lang.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries)[0];

        if (!TryGetValue(lang, groupId, id, out strValue)) {
          SdkLogging.Log("Translation not found for translation '" + key + "' and language '" + lang + "'. The default language is englisch.");

          // Default language
          lang = "en";

          if (!TryGetValue(lang, groupId, id, out strValue)) {
            // Produces the marker, then " !!", the key, "!! ", and the marker again, so a missing
            // key shows up visibly in the output.
            strValue = defaultLocalization.MissingTranslationMarker + " !!" + key + "!! " + defaultLocalization.MissingTranslationMarker;
            SdkLogging.Log("Translation not found for translation " + key + ".");
          }
        }
      }

      // Without parameters the text is returned unformatted, so literal braces in it are kept.
      if (formatParams.Length == 0) {
        return strValue;
      }

      try {
        return string.Format(strValue, formatParams);
      } catch (FormatException e) {
        SdkLogging.Log("FormatException while localizing text '" + strValue + "' for translation key '" + key + "' for parameters " + string.Join(", ", formatParams), e);
        return strValue;
      }
    }

    public string Translate(string lang, TranslationMarker translationMarker) {
      // The marker calls back with each group, id and parameter list, and each call goes through
      // the full fallback chain above.
      return translationMarker.GetLocalization((groupId, id, formatParams) => Translate(lang, groupId, id, formatParams.ToArray<object>()));
    }

    /// <summary>
    /// Lists only override keys, not the default's keys, with the group prefix removed. For
    /// example, group "Menu" and key "menu.title" yield "title".
    /// </summary>
    public List<String> GetAllKeysForGroup(string lang, string groupId) {
      lang = lang.ToLowerInvariant();
      if (!translations.ContainsKey(lang)) {
        return new List<String>();
      }

      var searchKey = (groupId + ".").ToLowerInvariant();
      return translations[lang].Where(kvp => kvp.Key.StartsWith(searchKey)).Select(kvp => kvp.Key.Substring(searchKey.Length)).ToList();
    }

    public void Dispose() {
      // Do nothing
    }

    #endregion
    #endregion
  }
}
