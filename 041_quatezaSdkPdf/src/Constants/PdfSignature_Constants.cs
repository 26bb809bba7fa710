namespace quateza.Sdk.Pdf.PdfSignature
{
    /// <summary>
    /// Stands in for the missing signature constants. Keys and values are those of ISO 32000-1
    /// (12.8.1 signature dictionaries, 12.8.2 transform methods); the hash value id is the PKCS#9
    /// message-digest attribute (RFC 2985).
    /// </summary>
    internal static class PdfSignature_Constants
    {
        public const string Key_PdfSignature_Contents_Lock = PdfConstants.PdfNameLock;
        public const string Key_PdfSignature_Contents_Lock_Action = PdfConstants.PdfNameAction;
        public const string Key_PdfSignature_Contents_Lock_Fields = PdfConstants.PdfNameFields;
        public const string Key_PdfSignature_Contents_Lock_FieldMDP = PdfConstants.TransformMethodFieldMDP;
        public const string Key_PdfSignature_Sigref = PdfConstants.PdfNameReference;
        public const string Key_PdfSignature_SigRef_TransfromMethod = PdfConstants.PdfNameTransformMethod;
        public const string Key_PdfSignature_SigRef_TransfromParams_Algorithm = "DigestMethod";
        public const string Key_PdfSignature_SigRefParams_Type = PdfConstants.PdfNameType;
        public const string Key_PdfSignature_SigRefParams_TransformParams = PdfConstants.PdfNameData;
        public const string Key_PdfSignature_SigRefParams_PermissionGranted = PdfConstants.PdfNameP;
        public const string Key_PdfSignature_TransformParams = PdfConstants.PdfNameTransformParams;
        public const string Key_PdfSignature_ContentValue_SigRef = "SigRef";
        public const string Key_PdfSignature_ContentValue_FieldMDP = PdfConstants.TransformMethodFieldMDP;
        public const string Key_PdfSignature_ContentValue_SHA256 = "SHA256";
        public const string Oid_PdfSignature_HashValue = "1.2.840.113549.1.9.4";
    }

    /// <summary>
    /// Stands in for the missing signature defaults.
    /// </summary>
    internal static class PdfSignatureDefaults
    {
        /// <summary>
        /// Matches white space, which is removed from locked field names.
        /// </summary>
        public const string NO_SPACES_REG_EX = @"\s";
    }

    /// <summary>
    /// Stands in for the missing keyword class of the product's own signature sub-dictionary. The
    /// entries are those of <see cref="PdfConstants"/> that the verifier reads back.
    /// </summary>
    internal static class SignatureKeywords
    {
        public const string SignatureOriginalDocumentContainer = PdfConstants.QuatezaSignature;
        public const string CoreVersion = PdfConstants.Version;
        public const string BiometricXmlData = PdfConstants.EncContainerName;
        public const string BankIdSignatureXmlData = PdfConstants.BankIdResponse;
        public const string SignatureCustomContainer = PdfConstants.CustomFieldsName;
        public const string BatchId = PdfConstants.QuatezaDictEntryBatchId;
    }
}
