using System;
using System.Collections.Generic;

namespace quateza.Sdk.Localization
{
    /// <summary>
    /// Represents a typical localization component, that is responsible for the translation of text...
    /// </summary>
    public interface ILocalization
    {
        /// <summary>
        /// Collection of available localizations...
        /// </summary>
        ICollection<string> AvailableLanguages { get; }

        /// <summary>
        /// Checks whether a certain language is available...
        /// </summary>
        /// <param name="languageIso">Iso of language to check for...</param>
        bool HasLanguage(string languageIso);

        /// <summary>
        /// Tries to get a translated value for a string resource...
        /// </summary>
        /// <param name="lang">Specifies the language...</param>
        /// <param name="groupId">Specifies the group identifier...</param>
        /// <param name="id">Specifies the id...</param>
        /// <param name="result">Returns the resulting string...</param>
        /// <returns>True, if the function was able to translate the string resource...</returns>
        bool TryGetValue(string lang, string groupId, string id, out string result);

        /// <summary>
        /// Translates the given string resource...
        /// </summary>
        /// <param name="lang">Specifies the language to translate to...</param>
        /// <param name="groupId">Specifies the group identifier...</param>
        /// <param name="id">Specifies the id...</param>
        /// <param name="formatParams">Specifies the format parameters, if available...</param>
        /// <returns>Translated string...</returns>
        string Translate(string lang, string groupId, string id, params object[] formatParams);

        /// <summary>
        /// Translates a translation marker by its Language Support Id...
        /// </summary>
        /// <param name="lang">Specifies the language to translate to...</param>
        /// <param name="translationMarker">Specifies the id of the string resource to resolve...</param>
        /// <returns>Translated string...</returns>
        string Translate(string lang, TranslationMarker translationMarker);

        /// <summary>
        /// Event, that is triggered when localization object changed...
        /// </summary>
        event Action<ILocalization> Changed;

        /// <summary>
        /// Event, that is triggered when loading of the localization object crashed...
        /// </summary>
        event Action<ILocalization, Exception> Crashed;

        /// <summary>
        /// Returns all keys, that are available in the specified group id...
        /// </summary>
        /// <param name="lang">the language to get the keys from</param>
        /// <param name="groupId">Group id to get the string keys from...</param>
        /// <returns>list of string ids...</returns>
        List<string> GetAllKeysForGroup(string lang, string groupId);

        /// <summary>
        /// Releases the resources held by the localization object...
        /// </summary>
        void Dispose();
    }
}
