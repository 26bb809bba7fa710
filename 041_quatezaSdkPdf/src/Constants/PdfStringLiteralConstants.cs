namespace quateza.Sdk.Pdf
{
    /// <summary>
    /// Stands in for the missing literal class of the verifier. PDF names are those of
    /// ISO 32000-1 and the product entries are those of <see cref="PdfConstants"/>; entries found in
    /// neither read as their own name.
    /// </summary>
    internal static class PdfStringLiteralConstants
    {
        public const string m_sV = PdfConstants.PdfNameV;
        public const string m_sRect = PdfConstants.PdfNameRect;
        public const string m_sFilter = PdfConstants.PdfNameFilter;
        public const string m_sReason = PdfConstants.PdfNameReason;
        public const string m_sLocation = PdfConstants.PdfNameLocation;
        public const string m_sM = PdfConstants.PdfNameTime;
        public const string m_sContents = PdfConstants.PdfNameContents;
        public const string m_sByteRange = PdfConstants.PdfNameByteRange;
        public const string m_SAdobePpklite = PdfConstants.PdfNameAdobePpkLite;
        public const string m_sEntrustPpF = "Entrust.PPKEF";
        public const string m_sTimestamp = PdfConstants.PdfNameFilterRfc3161;
        public const string m_sBiometricData = PdfConstants.QuatezaSignature;
        public const string m_sCustomFields = PdfConstants.CustomFieldsName;
        public const string m_sBatchId = PdfConstants.QuatezaDictEntryBatchId;
        public const string m_sBankIdResponse = PdfConstants.BankIdResponse;
        public const string m_sEncryptedData = PdfConstants.EncContainerName;
        public const string m_sEncryptionCertificate = PdfConstants.EncCertName;
        public const string m_sSigString = PdfConstants.EncSigName;
        public const string m_sPkcs12 = "m_sPkcs12";
        public const string m_sRemarks = "m_sRemarks";
        public const string m_sPenSignatureDataFileDir = "m_sPenSignatureDataFileDir";
        public const string m_sMicroTransactionDocument = "m_sMicroTransactionDocument";
        public const string m_sSignatureDataContainer_EncReport = "m_sSignatureDataContainer_EncReport";
        public const string m_sSignatureDataContainer_EncSignatureData = "m_sSignatureDataContainer_EncSignatureData";
        public const string m_sSignatureDataField_SignatureBox = "m_sSignatureDataField_SignatureBox";
        public const string m_sRssDisplayNameTwoElements_First = "m_sRssDisplayNameTwoElements_First";
        public const string m_sRssDisplayNameTwoElements_Second = "m_sRssDisplayNameTwoElements_Second";
        public const string m_sEncNameTwoElements_Second = "m_sEncNameTwoElements_Second";
    }
}
