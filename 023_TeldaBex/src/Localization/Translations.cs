using System.Collections.Generic;

namespace TeldaBex.Localization
{
    /// <summary>
    /// Texts that the driver sends to the page, in Slovenian and English; an unknown or missing
    /// language gets English.
    /// </summary>
    public static class Translations
    {
        private static readonly Dictionary<string, Dictionary<string, string>> texts = new Dictionary<string, Dictionary<string, string>>
        {
            ["en"] = new Dictionary<string, string>
            {
                ["certificateRevoked"] = "The certificate has been revoked!",
                ["crlNotChecked"] = "The certificate revocation list could not be checked!",
                ["signedBy"] = "Digitally signed by",
                ["date"] = "Date"
            },
            ["sl"] = new Dictionary<string, string>
            {
                ["certificateRevoked"] = "Potrdilo je preklicano!",
                ["crlNotChecked"] = "Seznama preklicanih potrdil ni bilo mogoče preveriti!",
                ["signedBy"] = "Digitalno podpisal",
                ["date"] = "Datum"
            }
        };

        public static string Get(string key, string language)
        {
            string code = language != null && language.Length >= 2 ? language.Substring(0, 2).ToLowerInvariant() : "en";
            Dictionary<string, string> table;
            if (!texts.TryGetValue(code, out table))
            {
                table = texts["en"];
            }
            string text;
            return table.TryGetValue(key, out text) ? text : key;
        }
    }
}
