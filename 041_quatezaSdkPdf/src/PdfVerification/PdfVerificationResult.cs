namespace quateza.Sdk.Pdf.PdfVerification
{
    using System.Collections.Generic;
    using quateza.Sdk.Signing.Common.Verification;
    using quateza.Sdk.Signing.Common.Verification.Timestamp;
    using quateza.Sdk.Signing.Pkcs7;

    /// <summary>
    /// Verification result for a PDF signature.
    /// </summary>
    public class PdfVerificationResult : IVerificationResult
    {
        /// <summary>
        /// Constructor for verification result.
        /// </summary>
        /// <param name="filter">The used subfilter in the document.</param>
        /// <param name="field">The parsed signature field in the document.</param>
        /// <param name="result">The result returned by the <see cref="quateza.Sdk.Signing.Pkcs7.Pkcs7Verifier"/>.</param>
        /// <param name="originalDataLength">The length of the original data.</param>
        public PdfVerificationResult(string filter, ParsedSignatureField field, Pkcs7SignatureVerificationResult result, int originalDataLength)
            : this(filter, result.Integrity, field, originalDataLength)
        {
            // The chained constructor runs first and sets the integrity, filter, field and
            // defaults. Then these certificate and time fields are copied from result, which must
            // not be null.
            SigningCertificateInformation = result.SigningCertificateInformation;
            HashAlgorithmOid = result.HashAlgorithmOid;
            SignatureAlgorithmOid = result.SignatureAlgorithmOid;
            TimeTrustState = result.TimeTrustState;
        }

        /// <summary>
        /// Constructor for verification result.
        /// </summary>
        /// <param name="filter">The used subfilter in the document.</param>
        /// <param name="signatureIntegrity">The signature integrity state of the signature under verification.</param>
        /// <param name="field">The parsed signature field in the document.</param>
        /// <param name="originalDataLength">The length of the original data.</param>
        public PdfVerificationResult(string filter, SignatureIntegrity signatureIntegrity, ParsedSignatureField field, int originalDataLength)
        {
            Integrity = signatureIntegrity;
            Filter = filter;
            SignatureField = field;
            // CustomFields is never null after construction. Its setter is private, so callers add
            // to this list rather than replacing it.
            CustomFields = new List<KeyValuePair<string, string>>();
            // This is a placeholder with null data and the default version. Both of its decrypt
            // methods throw ArgumentNullException until real data is assigned.
            BiometricData = new BiometricData(null, null, default(EncryptedPenSigVersions));
            // Both flags start as false. Nothing in this class sets them to true, so the code that
            // fills in the result has to do it.
            RevisionAddedAfterSignature = false;
            Certified = false;
            OriginalDataLength = originalDataLength;
        }

        private ParsedSignatureField _signatureField;
        /// <summary>
        /// Holds the singature field values.
        /// </summary>
        public ParsedSignatureField SignatureField 
        {
            get => _signatureField;
            // The field is fixed by the constructor. Its private setter keeps callers from
            // swapping it afterwards.
            private set => _signatureField = value;
        }

        private KeyValuePair<string, string> _displayNameValues;
        /// <summary>
        /// Holds the DisplayName values.
        /// </summary>
        public KeyValuePair<string, string> DisplayNameValues 
        {
            // Until this is set, it is the default pair with a null key and a null value.
            get => _displayNameValues;
            set => _displayNameValues = value;
        }

        private List<KeyValuePair<string, string>> _customFields;
        /// <summary>
        /// Holds any field values that are not explicitly handled by this class. Contains all custom field values.
        /// </summary>
        public List<KeyValuePair<string, string>> CustomFields
        { 
            get => _customFields; 
            // Kept private so the collection created in the constructor is the one callers always
            // see.
            private set => _customFields = value;
        }

        private string _location;
        /// <summary>
        /// The location where the document has been signed.
        /// </summary>
        public string Location 
        {
            get => _location;
            set => _location = value;
        }

        private string _reason;
        /// <summary>
        /// The stated reason for signing the document.
        /// </summary>
        public string Reason 
        {
            get => _reason;
            set => _reason = value;
        }

        private string _remarks;
        /// <summary>
        /// Additional remarks stated by the document author.
        /// </summary>
        public string Remarks 
        {
            get => _remarks;
            set => _remarks = value;
        }

        private string _batchId;
        /// <summary>
        /// Application quateza.Sdk.Pdf.PdfSigFieldBatchId shall identify sets of signatures that are created
        /// such that the corresponding keys, when taken together with any other related
        /// certificates, form a certificate chain. If the corresponding keys are not
        /// related by a certificate chain, the application shall create two sets of signatures.
        /// </summary>
        public string BatchId
        {
            get => _batchId;
            set => _batchId = value;
        }

        private BiometricData _biometricData;
        /// <summary>
        /// The encrypted signing container that is embedded in the signature in the document.
        /// </summary>
        public BiometricData BiometricData 
        {
            get => _biometricData; 
            // Assigning here replaces the constructor's placeholder. Assigning null removes the
            // guarantee that this property is never null.
            set => _biometricData = value; 
        }

        private string _bankIdResponseXml;
        /// <summary>
        /// If a BankID-Sign was done, this property holds the BankID signing container which can be converted to the specific BankID-Container object type.
        /// </summary>
        public string BankIdResponseXml
        {
            get => _bankIdResponseXml;
            set => _bankIdResponseXml = value;
        }

        private CertificateValidationResult _signingCertificateInformation;
        /// <summary>
        /// Information on the signing certificate that has been included in the signature.
        /// </summary>
        public CertificateValidationResult SigningCertificateInformation 
        {
            get => _signingCertificateInformation; 
            set => _signingCertificateInformation = value;
        }

        private SignatureIntegrity _integrity;
        /// <summary>
        /// The signature integrity state of the signature under verification.
        /// </summary>
        public SignatureIntegrity Integrity 
        {
            get => _integrity; 
            // The constructor sets the initial value, but it can be overwritten later, for example
            // once further checks have run.
            set => _integrity = value; 
        }

        private string hashAlgorithmOid;
        /// <summary>
        /// The object identifier of the hash algorithm that has been used for the signature operation.
        /// </summary>
        public string HashAlgorithmOid
        {
            get => hashAlgorithmOid;
            set => hashAlgorithmOid = value;
        }

        private string _signatureAlgorithmOid;
        /// <summary>
        /// The object identifier of the signature algorithm that has been used for the signature operation.
        /// </summary>
        public string SignatureAlgorithmOid 
        {
            get => _signatureAlgorithmOid; 
            set => _signatureAlgorithmOid = value; 
        }

        private bool _revisionAddedAfterSignature;
        /// <summary>
        /// A flag that holds if there are additions into this PDF document revision after the signing time.
        /// Set value to true if any data is added to the document that is NOT signed. Set value to false if no data is added to document revision after this document has been signed.
        /// </summary>
        public bool RevisionAddedAfterSignature 
        {
            get => _revisionAddedAfterSignature; 
            set => _revisionAddedAfterSignature = value; 
        }

        private int _originalDataLength;
        /// <summary>
        /// The length of the original data.
        /// </summary>
        public int OriginalDataLength
        {
            get => _originalDataLength;
            // This is passed in through the constructor and stays unchanged unless a caller
            // reassigns it.
            set => _originalDataLength = value;
        }

        private bool _certified;
        /// <summary>
        /// True if found and verified, otherwise false.
        /// </summary>
        public bool Certified
        {
            get => _certified;
            set => _certified = value;
        }

        private ValidateTimeResult _timeTrustState;
        /// <summary>
        /// Contains the verification status for the signing timestamp (if available).
        /// </summary>
        public ValidateTimeResult TimeTrustState 
        {
            get => _timeTrustState;  
            // Only the constructor that takes a Pkcs7SignatureVerificationResult sets this. After
            // the other constructor it keeps its default value.
            set => _timeTrustState = value; 
        }

        private string _filter;
        /// <summary>
        /// Contains the signature sub-filter.
        /// </summary>
        public string Filter 
        {
            get => _filter; 
            // The sub-filter given at construction cannot be changed from outside the class.
            private set => _filter = value; 
        }

        private LongTermValidationInformation _ltvData;
        /// <summary>
        /// Contains the long time validition information (if available).
        /// </summary>
        public LongTermValidationInformation LongTermValidationInformation
        {
            // This stays null unless long-term validation data is assigned after construction.
            get => _ltvData;
            set => _ltvData = value;
        }
    }
}
