/*
 * Declares what a localization source offers: a list of languages, lookups and formatted
 * translations by language, group and id, resolution of a TranslationMarker, keys per group,
 * change and failure events, and Dispose.
 */
using System.Collections.Generic;

namespace quateza.Sdk.Localization
{
    public interface ILocalization
    {

        event System.Action<ILocalization> Changed;
        event System.Action<ILocalization, System.Exception> Crashed;

        ICollection<string> AvailableLanguages { get; }

        bool HasLanguage(string languageIso);

        bool TryGetValue(string lang, string groupId, string id, out string result);

        string Translate(string lang, string groupId, string id, params object[] formatParams);

        string TranslateMarked(string lang, TranslationMarker translationMarker);
        
        List<string> GetAllKeysForGroup(string lang, string groupId);

        void Dispose();
    }
}
