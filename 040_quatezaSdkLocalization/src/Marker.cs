/*
 * Abstract base whose subclasses turn themselves into text through a lookup callback.
 */
using System;

namespace quateza.Sdk.Localization
{
    public abstract class Marker
    {
        public abstract string GetLocalization(Func<string, string, string[], string> languageLookupCallback);
    }
}
