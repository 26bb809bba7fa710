/*
 * Pairs a language code with a message; both start null.
 */
namespace quatevio.Plugin.GenericSigning.Types.v3.Types
{
    public class TranslatedErrorMessage
    {
        public string LanguageCode { get; set; }
        public string Message { get; set; }
    }
}
