/*
 * Holds a fixed text that localizes to itself and ignores the lookup callback.
 */
using System;

namespace quateza.Sdk.Localization
{
    public class SimpleMarker : Marker
    {
        public string Value { get; set; }

        public override string GetLocalization(Func<string, string, string[], string> languageLookupCallback)
        {
            return Value;
        }
    }
}
