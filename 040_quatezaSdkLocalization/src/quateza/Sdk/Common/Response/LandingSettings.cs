namespace quateza.Sdk.Common.Response
{
    /// <summary>
    /// Names used to read the language files.
    /// </summary>
    internal static class LandingSettings
    {
        public const string XliffNamespace = "urn:oasis:names:tc:xliff:document:1.1";
        public const string XliffNamespacePrefix = "x";
        public const string XliffIdName = "id";
        public const string XliffTargetName = "target";
        public const string XliffExtension = ".xlf";
        public const string JsonExtension = ".json";
        /// <summary>
        /// Search pattern of the flat JSON language files.
        /// </summary>
        public const string LanguageFileSuffix = "*" + JsonExtension;
        public const string KeySeparator = ".";
        public const string FallbackSeperator = "-";
        public const string DefaultLocale = "en";

        // The rewriting of links inside translated texts is not known: each pair below leaves the
        // text unchanged.
        public const string HrefStartFirst = "<a href=";
        public const string HrefReplacement = HrefStartFirst;
        public const string TargetStart = "target=";
        public const string TargetReplacement = TargetStart;
        public const string HrefEnd = "</a>";
        public const string HrefEndReplacement = HrefEnd;
    }
}
