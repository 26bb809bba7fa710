/*
 * Represents a lookup of one translation unit within a group, with optional literal text placed
 * around the translated result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace quateza.Sdk.Localization
{
    public class TranslationMarker : Marker
    {
        public TranslationMarker()
        {
            this.Parameters = new List<Marker>();
        }

        public string GroupIdentifier { get; set; }
        public string TransUnitIdentifier { get; set; }
        public List<Marker> Parameters { get; set; }
        /// <summary>
        /// Prefix and Postfix hold the text around an embedded marker inside a parameter value;
        /// null counts as empty.
        /// </summary>
        public string Prefix { get; set; }
        public string Postfix { get; set; }

        public override string GetLocalization(Func<string, string, string[], string> languageLookupCallback)
        {
            // Parameters resolve depth-first, so nested markers are translated before their parent
            // receives them as strings.
            var parameters = this.Parameters.Select(i => i.GetLocalization(languageLookupCallback)).ToArray();
            return (this.Prefix ?? String.Empty) + languageLookupCallback(this.GroupIdentifier, this.TransUnitIdentifier, parameters) + (this.Postfix ?? String.Empty);
        }
    }
}
