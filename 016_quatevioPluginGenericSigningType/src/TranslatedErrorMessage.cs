namespace quatevio.Plugin.GenericSigning.Types.v1.Types
{
    /// <summary>
    /// Translated Error Message provided from the plugin for the specified Error Code via <see cref="IGenericSigningPlugin.GetErrorMessageAsync"/>
    /// </summary>
    public class TranslatedErrorMessage
    {
        /// <summary>
        /// Language Code; e.g.: en-us, de-de, fr-fr, ...
        /// </summary>
        public string LanguageCode { get; set; }

        /// <summary>
        /// Error Message for the specified Language Code
        /// </summary>
        public string Message { get; set; }
    }
}
