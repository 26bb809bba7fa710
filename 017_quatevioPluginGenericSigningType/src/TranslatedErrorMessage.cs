namespace quatevio.Plugin.GenericSigning.Types.v2.Types
{
    /// <summary>
    /// Class containing the translated error message
    /// </summary>
    public class TranslatedErrorMessage : v1.Types.TranslatedErrorMessage
    {
    }
}
