namespace TeldaBex.Localization
{
    /// <summary>
    /// Texts that the driver sends to the page. The translation table is not part of the sources, so
    /// each text is given as its key in every language.
    /// </summary>
    public static class Translations
    {
        public static string Get(string key, string language)
        {
            return key;
        }
    }
}
