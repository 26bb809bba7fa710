namespace quateza.Sdk.Signing.SignedResponse.BiometricServer
{
    /// <summary>
    /// Element and attribute names of the biometric server response XML.
    /// </summary>
    public static class BiometricServerResponseConstants
    {
        /// <summary>
        /// The data type is written as the namespace of the element that carries it.
        /// </summary>
        public const string DataTypeAttributeName = "xmlns";
        public const string DataTypePlain = "http://www.sdkvendor.example/SignSDK/BiometricServerRequest";
        public const string DataTypeEncryptedV1 = "http://www.sdkvendor.example/SignSDK/BiometricServerResponse";
        /// <summary>
        /// No own name is known for the second form; the response namespace is written for both.
        /// </summary>
        public const string DataTypeEncryptedV2 = DataTypeEncryptedV1;

        public const string ElementBioServerName = "BiometricServerName";
        public const string ElementTime = "Time";
        public const string ElementAuditLogId = "AuditLogRequestID";
        public const string ElementRequestInfo = "RequestInformation";
        public const string ElementResultInfo = "ResultInformation";
        public const string ElementEncBiometricData = "EncrpytedBioData";
        public const string ElementBioDataHash = "BioDataHash";
        public const string ElementHashAlgOid = "Alg";
        public const string ElementEncData = "EncryptedData";
        public const string ElementAsymEncInfo = "AsymetricEncryptionInfo";
        public const string ElementEncryptedSessionKey = "EncryptedSessionKey";
        public const string ElementEncCert = "EncryptionCertificate";
        public const string ElementOperation = "Operation";
        public const string ElementUserId = "UserID";
        public const string ElementProfileId = "ProfileID";
        public const string ElementProfileName = "ProfileName";
        public const string ElementResult = "VerifyResult";
        public const string ElementVerifyResult = "VerifyResult";
        public const string ElementIdentifyResult = "IdentifyResult";
        public const string ElementStoreResult = "StoreResult";
        public const string ElementScore = "Score";
        public const string ElementQualityLevel = "QualityLevel";
        public const string ElementVerifyMatchInfo = "VerifyMatchInfo";
        public const string ElementSigInProfileReplaced = "SignatureInProfileReplaced";

        public const string AttSymEncrAlgName = "symEncrAlgName";
        public const string AttBlockMode = "symEncrBlockMode";
        /// <summary>
        /// Used for the symmetric padding and for the padding of the encrypted session key.
        /// </summary>
        public const string AttPaddingScheme = "symEncrPadding";
        public const string AttKeyLength = "symEncrKeyLen";
        public const string AttIVLength = "symEncrIVLen";
    }
}
