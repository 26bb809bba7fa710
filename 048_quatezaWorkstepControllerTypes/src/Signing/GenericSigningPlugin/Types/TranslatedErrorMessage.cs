/*
 * Pairs one message text with the language code it is written in.
 */
namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types
{
    public class TranslatedErrorMessage
    {
        public string LanguageCode { get; set; }
        public string Message { get; set; }
    }
}
