/*
 * Gathers the string constants used as XML element and attribute names and as signature parameter
 * keys, so code that reads and code that writes compare against one spelling. Top-level constants
 * are shared across modules, while nested classes group the keys of one signing, authentication or
 * configuration area. Attribute names mostly start in lowercase and element names in uppercase;
 * since XML names are case-sensitive, pairs such as XmlAttrWidth and XmlElemWidth name different
 * nodes. Several constants share one value, so different members can refer to the same XML name.
 * The class holds only constants, so an instance offers nothing to use.
 */
namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// Definitions of some shared names used in the XML which are not
    /// specific to any module.
    /// </summary>
    public class WscGlobalNames
    {
        /// <summary>
        /// Lowercase attribute name; an attribute spelled Version would not match.
        /// </summary>
        public const string XmlAttrVersion = "version";

        /// <summary>
        /// XmlAttrId and XmlElemId both hold "id", unlike the width, height and position pairs
        /// whose element forms are capitalized; the same string serves as attribute and element
        /// name, as do the FieldIdAttribute constants in Fields and ResourceUris.
        /// </summary>
        public const string XmlAttrId = "id";
        public const string XmlElemId = "id";
        public const string XmlAttrRefId = "refId";

        /// <summary>
        /// The attribute and element forms differ only in the case of the first letter, width
        /// versus Width; the height, position, positionX and positionY pairs below follow the same
        /// pattern.
        /// </summary>
        public const string XmlAttrWidth = "width";
        public const string XmlElemWidth = "Width";

        public const string XmlAttrHeight = "height";
        public const string XmlElemHeight = "Height";

        public const string XmlAttrPosition = "position";
        public const string XmlElemPosition = "Position";

        public const string XmlAttrPositionX = "positionX";
        public const string XmlElemPositionX = "PositionX";

        public const string XmlAttrPositionY = "positionY";
        public const string XmlElemPositionY = "PositionY";

        /// <summary>
        /// parameters, param and name are all lowercase; XmlParamAttrName has the same value as
        /// XmlAttrName further down, so either constant matches the same attribute.
        /// </summary>
        public const string XmlParameters = "parameters";
        public const string XmlParam = "param";
        public const string XmlParamAttrName = "name";

        public const string XmlDocumentIds = "documentIds";
        public const string XmlDocumentId = "documentId";

        /// <summary>
        /// This value is singular; the plural DocRefNumbers is a separate constant,
        /// XmlDocRefNumbers, and the two names differ by one trailing letter.
        /// </summary>
        public const string XmlDocRefNumber = "DocRefNumber";

        public const string XmlElemDescription = "Description";

        /// <summary>
        /// Attribute and element pairs again differ only by case, number/Number and
        /// pageNumber/PageNumber.
        /// </summary>
        public const string XmlAttrNumber = "number";
        public const string XmlElemNumber = "Number";
        public const string XmlAttrPageNumber = "pageNumber";
        public const string XmlElemPageNumber = "PageNumber";
        /// <summary>
        /// The value numberOfPages differs from the member name XmlAttrPageCount, so XML is matched
        /// against numberOfPages, not against anything derived from the member name.
        /// </summary>
        public const string XmlAttrPageCount = "numberOfPages";

        public const string XmlAttrName = "name";
        public const string XmlElemName = "Name";

        public const string XmlAttrPosUnit = "positionUnit";
        public const string XmlAttrPosRefCorner = "positionReferenceCorner";

        /// <summary>
        /// Information about the resolution, color depth, ...
        /// </summary>
        public const string XmlMinResolution = "MinResolution";
        /// <summary>
        /// The summary above attaches only to XmlMinResolution; MaxResolution and ColorDepth are
        /// capitalized element-style names with no doc comment of their own.
        /// </summary>
        public const string XmlMaxResolution = "MaxResolution";
        public const string XmlColorDepth = "ColorDepth";
        
        public const string XmlAttrEditable = "editable";

        /// <summary>
        /// Despite the Elem prefix, the value is lowercase text, so an element named Text would not
        /// match this constant.
        /// </summary>
        public const string XmlElemText = "text";

        // for enums
        public const string XmlType = "Type";
        /// <summary>
        /// Type and type both exist for enum values, one element-style and one attribute-style; the
        /// one used must match the kind of node being read or written.
        /// </summary>
        public const string XmlAttrType = "type";

        public const string XmlElemHashAlgorithmIdentifier = "hashAlgorithmIdentifier";

        /// <summary>
        /// TaskId and taskId differ only by case, like the other element and attribute pairs.
        /// </summary>
        public const string XmlElemTaskId = "TaskId";
        public const string XmlAttrTaskId = "taskId";
        public const string XmlElemTransactionId = "TransactionId";
        /// <summary>
        /// phonenumber is entirely lowercase and is also the value of the PhoneNumber constants in
        /// two nested parameter classes below.
        /// </summary>
        public const string XmlPhoneNumber = "phonenumber";
        public const string XmlSignatureId = "SignatureId";

        public const string XmlRequestId = "requestId";
        public const string XmlBioUserId = "bioUserId";
        public const string XmlAdditionalInformation = "AdditionalInformation";

        public const string XmlInformation = "Information";
        /// <summary>
        /// key is also the value of XmlAttrKey, so both members match the same attribute.
        /// </summary>
        public const string XmlKeyAttribute = "key";

        public const string XmlElemProvider = "provider";
        public const string XmlAttrCompleted = "completed";

        /// <summary>
        /// Several values differ from their member names, e.g. QuatevioRemoteSignature is
        /// "RemoteSignature" and SwissComOnDemand is "SwissComOnDemandCertificate". Match text
        /// against the value, not the member name.
        /// </summary>
        public class KnownModules
        {
            public const string SwissComOnDemand = "SwissComOnDemandCertificate";

            public const string QuatevioRemoteSignature = "RemoteSignature";

            public const string RemoteSignatureDisposableCertificate = "RemoteSignatureDisposableCertificate";

            public const string RemoteSignatureLongLivedDisposableCertificate =
                "RemoteSignatureLongLivedDisposableCertificate";

            /// <summary>
            /// Same value as the top-level XmlTransactionCodeSenderPlugin, so the module name and
            /// that configuration element name compare equal.
            /// </summary>
            public const string TransactionCodeSenderPlugin = "TransactionCodeSenderPlugin";

            /// <summary>
            /// Same value as the top-level XmlTransactionCodePushPlugin.
            /// </summary>
            public const string TransactionCodePushPlugin = "TransactionCodePushPlugin";

            public const string SwissComOrganizationCertificate = "SwissComOrganizationCertificate";

            public const string ATrustHandySignatur = "ATrustHandySignatur";

            public const string BankIdSignature = "BankIdSignature";

            /// <summary>
            /// Same value as the top-level XmlGenericSigningPlugin.
            /// </summary>
            public const string GenericSigningPlugin = "GenericSigningPlugin";
        }

        /// <summary>
        /// These container names start with an uppercase letter, while signatureImage and
        /// signatureType below start in lowercase.
        /// </summary>
        public const string XmlEncryptedSignatureDataContainer = "EncryptedSignatureDataContainer";
        public const string XmlSignatureConfigStepOverSignatureDataContainer = "StepOverSignatureDataContainer";
        public const string XmlSignatureConfigSignotecSignatureDataContainer = "SignotecSignatureDataContainer";
        public const string XmlSignatureImage = "signatureImage";
        public const string XmlSignatureType = "signatureType";

        public static class BankIdParameters
        {
            /// <summary>
            /// Both keys share the prefix trBi, which starts with the tr used by many other
            /// signature parameter keys in this file.
            /// </summary>
            public const string PersonalNumber = "trBiPersonalNumber";
            public const string AllowAnyPersonalNumber = "trBiAllowAnyPersonalNumber";
        }

        public const string XmlTransactionId = "transactionId";
        public const string XmlTransactionToken = "transactionToken";
        public const string XmlSignatureHashAlgorithm = "signatureHashAlgorithm";

        /// <summary>
        /// signingCert and signingCertChain differ only by the Chain suffix; a prefix match on
        /// signingCert would hit both.
        /// </summary>
        public const string XmlSigningCert = "signingCert";
        public const string XmlSigningCertChain = "signingCertChain";

        public const string XmlAdditionalPlaceholder = "additionalPlaceholder";

        public const string XmlTypewriterAnnotationReference = "predefinedTypewriterAnnotationRef";

        public const string XmlLocalTimeInUtc = "localTimeInUtc";

        public const string XmlMaxLenght = "maxLength";

        public const string XmlAllowedSignatureTypes = "AllowedSignatureTypes";

        public const string XmlAttrSigTypeId = "sigTypeId";

        public const string XmlAttrDeviceInformation = "deviceInformation";

        public const string XmlAttrPreferred = "preferred";

        public const string XmlSigParamTrConfId = "trConfId";

        public const string XmlAttrBatchId = "batchId";

        public const string XmlAttrAllowExtend = "allowExtend";

        public const string XmlAttrExpirationDateTimeUtc = "expirationDateTimeUtc";

        public const string XmlPayloads = "payloads";

        public const string XmlEndBatchNotificationAdded = "endBatchNotificationAdded";

        public const string XmlSelectedSigField = "selectedSigField";

        public const string XmlPayloadId = "payloadId";

        public const string XmlInternalPayloadFileId = "internalPayloadFileId";

        public const string XmlVirtualTransactionId = "virtualTransactionId";

        // for quatevio plugin signing

        /// <summary>
        /// Signature Parameters
        /// </summary>
        public static class QuatevioCerticate
        {
            /// <summary>
            /// The first four values share one lowercase prefix; Thumbprint and
            /// Base64EncodedCertificate do not, and Thumbprint's value is CertificateThumbPrint
            /// with a capital P.
            /// </summary>
            public const string SignatureParameterQuatevioDevicePassword = "quatevioDevicePassword";
            public const string SignatureParameterQuatevioOtp = "quatevioOtp";
            public const string BatchSigningSessionKey = "quatevioSessionKey";
            public const string BatchSigningSessionKeyExpirationDateTime = "quatevioSessionKeyExpirationDateTime";
            public const string Thumbprint = "CertificateThumbPrint";
            public const string Base64EncodedCertificate = "Base64EncodedCertificate";
        }

        // for quatevio plugin
        public const string XmlTransactionCodeSendDates = "transactionCodeSendDates";
        /// <summary>
        /// Each plural name has a singular sibling,
        /// transactionCodeSendDates/transactionCodeSendDate and
        /// authenticateSendDates/authenticateSendDate, differing only by the trailing s.
        /// </summary>
        public const string XmlTransactionCodeSendDate = "transactionCodeSendDate";
        public const string XmlStartGetPushResultDate = "startGetPushResultDate";
        public const string XmlAuthenticateSendDates = "authenticateSendDates";
        public const string XmlAuthenticateSendDate = "authenticateSendDate";
        public const string XmlNumberOfTransactionCodeVerificationAttempts =
            "numberOfTransactionCodeVerificationAttempts";

        public static class QuatevioDisposableCertificateParameters
        {
            /// <summary>
            /// All values in this class share the prefix trRsDcNam except
            /// TransactionCodeConfigIssueCertificateSigParam.
            /// </summary>
            public const string SendTransactionCode_RequestCertificate = "trRsDcNamRequestCertificate";

            public const string ConfirmTransactionCode_Otp = "trRsDcNamOtp";
            public const string ConfirmTransactionCode_OtpId = "trRsDcNamOtpId";
            public const string ConfirmTransactionCode_HolderId = "trRsDcNamHolderId";
            public const string ConfirmTransactionCode_RequestId = "trRsDcNamRequestId";
            public const string ConfirmTransactionCode_IsCertificateIssued = "trRsDcNamIsIssued";
            /// <summary>
            /// Unlike its siblings, this value begins with trConfId, the value of
            /// XmlSigParamTrConfId, so a prefix check on trConfId also matches it.
            /// </summary>
            public const string TransactionCodeConfigIssueCertificateSigParam = "trConfIdIssueCertificate";

            public const string ConfirmTransactionCode_DisposableCertificateExpiryDateUtc =
                "trRsDcNamCertificateExpiryDate";
        }

        /// <summary>
        /// Disposable certificate info
        /// </summary>
        public const string XmlDisposableCertificateDisclaimerTextForAuditLog =
            "disposableCertificateDisclaimerTextForAuditLog";

        /// <summary>
        /// The plural Checkboxes and singular Checkbox names differ only by their last two letters;
        /// keep the two constants apart when matching.
        /// </summary>
        public const string XmlDisposableCertificateDisclaimerCheckboxesTextForAuditLog =
            "disposableCertificateDisclaimerCheckboxesTextForAuditLog";

        public const string XmlDisposableCertificateDisclaimerCheckboxTextForAuditLog =
            "disposableCertificateDisclaimerCheckboxTextForAuditLog";

        public const string XmlDisposableCertificateDisclaimerTitleForApplicationFormCheckboxes =
            "disposableCertificateDisclaimerTitleForApplicationFormCheckboxes";

        public const string XmlAuditTrailDisposableDisclaimerFileIds = "auditTrailDisposableDisclaimerFileIds";

        /// <summary>
        /// Quatevio remote signature certificate signature parameters
        /// </summary>
        public const string XmlSigParam_Tr_RemoteSignature_ExpectedCertificateBase64Encoded = "trRsExpCertBase64";

        /// <summary>
        /// Expected and actual remote device ids are stored under separate keys,
        /// trRsNamExpRemoteDeviceId and trRsNamRemoteDeviceId, which differ only by Exp.
        /// </summary>
        public const string XmlSigParam_Tr_RemoteSignature_Quatevio_ExpectedRemoteDeviceId = "trRsNamExpRemoteDeviceId";
        public const string XmlSigParam_Tr_RemoteSignature_Quatevio_RemoteDeviceId = "trRsNamRemoteDeviceId";
        public const string XmlSigParam_Tr_RemoteSignature_Quatevio_UserId = "trRsNamUserId";

        public const string XmlSigParam_Tr_RemoteSignature_Quatevio_ExpectedOtpId = "trRsNamExpOtpId";

        /// <summary>
        /// Uses the trRsDcNam prefix shared with the disposable certificate parameter class above,
        /// though it is declared at top level.
        /// </summary>
        public const string XmlSigParam_Tr_RemoteSignature_DisposableCertificate_Quatevio_HolderInformation =
            "trRsDcNamHolderInformation";

        public const string XmlFields = "fields";

        public const string XmlSuppressAuditTrailEntry = "SuppressAuditTrailEntry";

        public const string XmlDocRefNumbers = "DocRefNumbers";

        //OneSpan - OTP Signing: No Sealing
        public const string XmlEnvelopeId = "envelopeId";

        /// <summary>
        /// Keys here mostly begin in lowercase; SealingProfileId and ImageRenderingLanguage start
        /// with a capital, so they must be matched with that exact case.
        /// </summary>
        public static class SigParameters
        {
            /// <summary>
            /// Biometric
            /// </summary>
            public const string XmlSigParamBioServer = "bio";
            public const string XmlSigParamAllowSkipBiometricVerification = "allowSkipBiometricVerification";
            public const string XmlSigParamAllowBiometricStoringOnly = "allowBiometricStoringOnly";
            public const string XmlSigParamSignedResponseWithoutBioData = "signedResponseWithoutBioData";
            public const string XmlSigParamSigType = "sigType";

            public const string XmlSigParamUid = "uid";

            /// <summary>
            /// trModType and trModTypeId differ only by the Id suffix.
            /// </summary>
            public const string XmlSigParamTrModType = "trModType";
            public const string XmlSigParamTrModTypeId = "trModTypeId";
            public const string XmlSigParamPhoneNumberRequired = "isPhoneNumberRequired";

            public const string XmlSigParamAllowedCapturingMethod = "allowedCapturingMethods";

            /// <summary>
            /// Time in seconds for the virtual transaction / signature status according to the current signature.
            /// </summary>
            public const string XmlSigParamTrValidityInSeconds = "trValidityInSeconds";

            public const string XmlSealingProfileId = "SealingProfileId";
            public const string XmlImageRenderingLanguage = "ImageRenderingLanguage";

            public const string XmlSignatureIdInDocument = "signatureIdInDocument";

            public const string XmlSigParamUseExternalSignatureImage = "useExternalSignatureImage";

            public const string XmlSigParamLayout = "ly";
        }

        public static class Fields
        {
            /// <summary>
            /// Same values as ResourceUris.Field and ResourceUris.FieldIdAttribute, so either pair
            /// matches the same nodes.
            /// </summary>
            public const string Field = "field";
            public const string FieldIdAttribute = "id";
        }

        /// <summary>
        /// Provider identifier for the WscConfiguration
        /// </summary>
        public const string XmlProviderIdentifier = "providerIdentifier";

        public const string XmlAttrEnabled = "enabled";

        /// <summary>
        /// ProviderName starts with a capital, while authorizationUri, tokenUri and logoutUri are
        /// lowercase.
        /// </summary>
        public const string XmlProviderName = "ProviderName";
        public const string XmlAuthorizationUri = "authorizationUri";
        public const string XmlTokenUri = "tokenUri";

        public const string XmlLogoutUri = "logoutUri";

        public static class ResourceUris
        {
            public const string DelegationUri = "delegationUri";
            public const string SignatureImagesUri = "signatureImagesUri";
            public const string DisposableCertificateDisclaimerUri = "disposableCertificateDisclaimerUri";
            /// <summary>
            /// The member OAuthProviderResourceUri holds resourceUri; match XML against the value,
            /// not the member name.
            /// </summary>
            public const string OAuthProviderResourceUri = "resourceUri";
            public const string Uri = "uri";
            public const string AccessTokenParamName = "accessTokenParamName";
            public const string Field = "field";
            public const string FieldIdAttribute = "id";
            public const string FieldDisplayNameAttribute = "displayName";
        }

        /// <summary>
        /// code is lowercase; a node named Code would not match.
        /// </summary>
        public const string XmlOAuthCode = "code";

        public static class JwtValidation
        {
            /// <summary>
            /// Every value in this class equals its member name without the Xml prefix, and Issuers
            /// and Issuer differ only by the plural s.
            /// </summary>
            public const string XmlJwtValidation = "JwtValidation";
            public const string XmlJwksUri = "JwksUri";
            public const string XmlIssuers = "Issuers";
            public const string XmlIssuer = "Issuer";
            public const string XmlTokenValidationParameters = "TokenValidationParameters";
            public const string XmlValidateAudience = "ValidateAudience";
            public const string XmlValidateIssuer = "ValidateIssuer";
            public const string XmlValidateLifetime = "ValidateLifetime";
            public const string XmlEnforceNonceValidation = "EnforceNonceValidation";
        }

        public static class ServerSideAdditionalParameters
        {
            public const string Id = "serverSideAdditionalPrametersId";
            public const string Password = "password";
        }

        /// <summary>
        /// Generic Providers
        /// </summary>
        public const string XmlGenericProviders = "GenericProviders";

        /// <summary>
        /// Elements that should be used for deployment XML
        /// </summary>
        public const string XmlAudittrailEnabled = "isAudittrailEnabled";

        /// <summary>
        /// Transaction Plugins
        /// </summary>
        public const string XmlTransactionCodeSenderPlugin = "TransactionCodeSenderPlugin";

        /// <summary>
        /// The plural TransactionCodePushPlugins and singular TransactionCodePushPlugin differ by
        /// one letter.
        /// </summary>
        public const string XmlTransactionCodePushPlugins = "TransactionCodePushPlugins";
        public const string XmlTransactionCodePushPlugin = "TransactionCodePushPlugin";
        public const string XmlPushCallbackReceiver = "PushCallbackReceiver";
        public const string XmlStartGetPushResultPollingInSeconds = "StartGetPushResultPollingInSeconds";
        public const string XmlClientPollingIntervalInSeconds = "ClientPollingIntervalInSeconds";
        public const string XmlGetPushResultPollingIntervalInSeconds = "GetPushResultPollingIntervalInSeconds";
        public const string XmlValidityInSeconds = "ValidityInSeconds";

        /// <summary>
        /// Plural and singular pairs again differ by one letter:
        /// GenericSigningPlugins/GenericSigningPlugin and InitParameters/InitParameter.
        /// </summary>
        public const string XmlGenericSigningPlugins = "GenericSigningPlugins";
        public const string XmlGenericSigningPlugin = "GenericSigningPlugin";
        public const string XmlCustomInitParameters = "CustomInitParameters";
        public const string XmlInitParameters = "InitParameters";
        public const string XmlInitParameter = "InitParameter";
        public const string XmlAttrPluginFriendlyName = "pluginFriendlyName";
        public const string XmlStartPluginPollingInSeconds = "StartPluginPollingInSeconds";
        public const string XmlPluginPollingIntervalInSeconds = "PluginPollingIntervalInSeconds";

        /// <summary>
        /// item, key and value are lowercase; XmlAttrKey has the same value as XmlKeyAttribute
        /// above.
        /// </summary>
        public const string XmlItem = "item";
        public const string XmlAttrKey = "key";
        public const string XmlAttrValue = "value";
        public const string XmlAttrProviderType = "providerType";

        public static class GenericSigningPluginParameters
        {
            /// <summary>
            /// Most values share the prefix trGSP; IsCmsSigning, DocumentHash,
            /// IncludeRevocationInformationFailed and PreparedDocumentId use only tr.
            /// </summary>
            public const string TransactionId = "trGSPTransactionId";
            public const string TaskIds = "trGSPTaskIds";
            public const string AdditionalPluginInformation = "trGSPAdditionalPluginInformation";
            public const string SigningCertificate = "trGSPSigningCertificate";
            public const string SignatureImage = "trGSPSignatureImage";
            public const string NextAction = "trGSPNextAction";
            public const string SessionKey = "trGSPSessionKey";
            public const string TrConfId = "trGSPConfId";
            public const string ExpirationDate = "trGSPExpirationDate";
            public const string PluginId = "trGSPPluginId";
            public const string DataFieldValuesForAuthenticationStatus = "trGSPDataFieldValuesForAuthenticationStatus";
            public const string ExternalUri = "trGSPExternalUri";
            public const string IsCmsSigning = "trIsCmsSigning";
            public const string DocumentHash = "trDocumentHash";
            public const string IncludeRevocationInformationFailed = "trIncludeRevocationInformationFailed";
            public const string PreparedDocumentId = "trPreparedDocumentId";
        }

        public static class AuthenticationParameters
        {
            public const string XmlFieldIdAttribute = "fieldId";
        }

        /// <summary>
        /// ATrust Document Signing Service
        /// </summary>
        public static class ATrustParameters
        {
            // outgoing configuration
            public const string Ticket = "trATTicket";
            /// <summary>
            /// Shares the trAT prefix with Ticket and TaskInfo; the server-side keys below have no
            /// tr prefix.
            /// </summary>
            public const string DocumentIds = "trATDocumentIds";
            public const string TaskInfo = "trATTask";

            // server side only
            public const string TemplateId = "aTrustTemplateId";
            /// <summary>
            /// Same value as the top-level XmlPhoneNumber.
            /// </summary>
            public const string PhoneNumber = "phonenumber";
        }

        /// <summary>
        /// Swiss-Sign OnDemand certificate module configuration
        /// </summary>
        public static class SwissComParameters
        {
            /// <summary>
            /// Values share the prefix trSCS except PhoneNumber, RequestEvidenceId and EvidenceId;
            /// EvidenceId starts with a capital while RequestEvidenceId does not.
            /// </summary>
            public const string ResponseId = "trSCSResponseId";
            public const string RequestId = "trSCSRequestId";
            public const string DistinguishedName = "trSCSDN";
            public const string TaskInfo = "trSCSTask";
            public const string SigTypeId = "trSCSSigTypeId";
            public const string PhoneNumber = "phonenumber";
            public const string RequestEvidenceId = "requestEvidenceId";
            public const string EvidenceId = "EvidenceId";
        }
    }
}
