namespace quateza.Sdk
{
    /// <summary>
    /// Stands in for the missing resource class of this assembly: it has no texts of its own and
    /// gives back each resource name, so Strings.InvalidPrivateKey reads "InvalidPrivateKey".
    /// </summary>
    internal static class Strings
    {
        public static string BcKeypairConversionFailled { get { return "BcKeypairConversionFailled"; } }
        public static string DecryptingBiometricsFailed { get { return "DecryptingBiometricsFailed"; } }
        public static string DecryptionCertificate_name { get { return "DecryptionCertificate_name"; } }
        public static string DecryptionCertificate_without_private { get { return "DecryptionCertificate_without_private"; } }
        public static string DecryptionSymmetricKeyFailed { get { return "DecryptionSymmetricKeyFailed"; } }
        public static string DefaultStyles { get { return "DefaultStyles"; } }
        public static string EncryptedPenSigInitError { get { return "EncryptedPenSigInitError"; } }
        public static string FontSettings_DefaultFontName { get { return "FontSettings_DefaultFontName"; } }
        public static string FontSettings_StyleKeyBold { get { return "FontSettings_StyleKeyBold"; } }
        public static string FontSettings_StyleKeyBoldRegEx { get { return "FontSettings_StyleKeyBoldRegEx"; } }
        public static string FontSettings_StyleKeyBoldRegEx_Normal { get { return "FontSettings_StyleKeyBoldRegEx_Normal"; } }
        public static string FontSettings_StyleKeyFontWeightBlack { get { return "FontSettings_StyleKeyFontWeightBlack"; } }
        public static string FontSettings_StyleKeyFontWeightHeavy { get { return "FontSettings_StyleKeyFontWeightHeavy"; } }
        public static string FontSettings_StyleKeyFontWeightMid { get { return "FontSettings_StyleKeyFontWeightMid"; } }
        public static string InvalidPrivateKey { get { return "InvalidPrivateKey"; } }
        public static string JSVAL_Empty { get { return "JSVAL_Empty"; } }
        public static string JSVAL_No { get { return "JSVAL_No"; } }
        public static string WrongPenSigDecryptVersion { get { return "WrongPenSigDecryptVersion"; } }
    }
}

namespace quateza.Sdk.Pdf
{
    /// <summary>
    /// Stands in for the missing resource class of the writer and annotations. The two PDF keys
    /// are those of ISO 32000-1 (12.5.2, 12.5.6.10); the message gives back its resource name.
    /// </summary>
    internal static class Resources
    {
        public static string PDF_ANNOTATION_FIELD_NM { get { return PdfConstants.PdfNameName; } }
        public static string PDF_TEXTMARKER_FIELD_QUADPOINTS { get { return "QuadPoints"; } }
        public static string ErrorInvalidFontSize { get { return "ErrorInvalidFontSize"; } }
    }

    /// <summary>
    /// Stands in for the missing exception texts of the signature container: each text is its
    /// resource name.
    /// </summary>
    internal static class ExceptionResources
    {
        public static string ArgIsValidBiometricContainer { get { return "ArgIsValidBiometricContainer"; } }
        public static string ArgNotNull { get { return "ArgNotNull"; } }
        public static string BothEncryptedBiometricDataExists { get { return "BothEncryptedBiometricDataExists"; } }
        public static string DotSign { get { return "DotSign"; } }
        public static string ForXmlRootNode { get { return "ForXmlRootNode"; } }
        public static string InvalidBiometricData { get { return "InvalidBiometricData"; } }
        public static string InvalidXmlRootNode { get { return "InvalidXmlRootNode"; } }
        public static string NoSignatureDataContainer { get { return "NoSignatureDataContainer"; } }
        public static string NotAvailable { get { return "NotAvailable"; } }
    }

    /// <summary>
    /// Stands in for the missing translation table of the signature code: it has no translations
    /// and gives back each key.
    /// </summary>
    internal sealed class SdkTranslations
    {
        public enum PresetKeys
        {
            SignatureLockLoadExistingError
        }

        public static readonly SdkTranslations Instance = new SdkTranslations();

        public string GetTranslation(string key)
        {
            return key;
        }

        public static string TranslateLogMessage(PresetKeys key)
        {
            return key.ToString();
        }
    }
}

namespace quateza.Sdk.Pdf.PdfForms
{
    /// <summary>
    /// Stands in for the missing log texts of the forms parser: each text is its resource name.
    /// </summary>
    internal static class Messages
    {
        public static string Exception_RetrieveRadioButtonValues { get { return "Exception_RetrieveRadioButtonValues"; } }
        public static string Exception_RetrieveTextFieldDefaultAppearance { get { return "Exception_RetrieveTextFieldDefaultAppearance"; } }
    }
}

namespace quateza.Sdk.Pdf.Exceptions
{
    /// <summary>
    /// Error codes whose texts <see cref="quateza.Exceptions.Resource"/> gives.
    /// </summary>
    public enum CommonErrors
    {
        DwError_31_InternalError
    }
}

namespace quateza.Exceptions
{
    /// <summary>
    /// Stands in for the missing error texts: each text is the name of its error code.
    /// </summary>
    internal static class Resource
    {
        public static string ResourceErrorString(quateza.Sdk.Pdf.Exceptions.CommonErrors error)
        {
            return error.ToString();
        }
    }
}
