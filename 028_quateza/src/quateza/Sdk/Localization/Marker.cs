using System;

namespace quateza.Sdk.Localization
{
    /// <summary>
    /// Base class for a marker that is used to resolve a localization..
    /// </summary>
    public abstract class Marker
    {
        /// <summary>
        /// Gets the localized text..
        /// </summary>
        /// <param name="languageLookupCallback">function, that will be called to lookup translations..</param>
        public abstract string GetLocalization(Func<string, string, string[], string> languageLookupCallback);
    }
}
