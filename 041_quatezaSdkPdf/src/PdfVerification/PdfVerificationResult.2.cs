using System.Collections.Generic;
using quateza.Sdk.Signing.Common.Utilities;
using quateza.Sdk.Signing.Common.Verification;
using quateza.Sdk.Signing.Common.Verification.Timestamp;
using quateza.Sdk.Signing.Pkcs7;
using quateza.Sdk.Signing.Visualization;

namespace quateza.Sdk.Pdf.PdfVerification
{
    /// <summary>
    /// This class holds all neccessary fields of a verified Signature
    /// </summary>
    public class PdfVerificationResult : IVerificationResult
    {

        #region constructors
        
        /// <summary>
        /// Constructor
        /// </summary>
        public PdfVerificationResult(string filter, quateza.Sdk.Signing.Common.Verification.SignatureIntegrity signatureIntegrity, ParsedSignatureField field, int originalDataLength)
        {
            // Only integrity and field data are known here; certificate, algorithm and time
            // details stay unset unless the Pkcs7 constructor copies them.
            Integrity = signatureIntegrity;
            Filter = filter;
            SignatureField = field;
            // The list starts empty and its setter is private, so custom fields are added to this
            // list rather than replacing it.
            CustomFields = new List<KeyValuePair<string, string>>();
            // A placeholder with no payload keeps the property non-null after construction; both
            // BiometricData methods throw ArgumentNullException until a real instance is assigned.
            BiometricData = new BiometricData(null, null, default(EncryptedPenSigVersions));
            // Both flags start false; neither constructor sets them to true.
            RevisionAddedAfterSignature = false;
            Certified = false;
            OriginalDataLength = originalDataLength;
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public PdfVerificationResult(string filter, ParsedSignatureField field, Pkcs7SignatureVerificationResult result, int originalDataLength)
            : this(filter, result.Integrity, field, originalDataLength)
        {
            // The chained constructor has already run and read Integrity from result, so a null
            // result fails before this body; the remaining verification details are copied here.
            SigningCertificateInformation = result.SigningCertificateInformation;
            HashAlgorithmOid = result.HashAlgorithmOid;
            SignatureAlgorithmOid = result.SignatureAlgorithmOid;
            // Long-term validation information is not part of this copy and stays null until set
            // separately.
            TimeTrustState = result.TimeTrustState;
        }

        #endregion

        #region public properties

        /// <summary>
        /// Returns information about the signed digital signature field
        /// </summary>
        public ParsedSignatureField SignatureField { get; private set; }
        
        /// <summary>
        /// The values displayed in the dialog when the signer clicked on the signature field.
        /// </summary>
        public KeyValuePair<string, string> DisplayNameValues { get; set; }

        /// <summary>
        /// Returns user-defined custom fields
        /// </summary>
        public List<KeyValuePair<string, string>> CustomFields { get; private set;}

        /// <summary>
        /// Returns the Location (SignHere) this PDF file was signed at
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Returns the Reason (SignHere) this PDF file was signed for
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// Remarks
        /// </summary>
        public string Remarks { get; set; }

        /// <summary>
        /// A unique identifier used to support batched BankID signing.
        /// </summary>
        public string BatchId { get; set; }

        /// <summary>
        /// Returns all encrypted biometric fields
        /// </summary>
        public BiometricData BiometricData { get; set; }

        /// <summary>
        /// The BankID SignResponse as an Xml document.
        /// </summary>
        public string BankIdResponseXml { get; set; }

        /// <summary>
        /// Returns information about the signature certificate validity
        /// </summary>
        public CertificateValidationResult SigningCertificateInformation { get; set; }

        /// <summary>
        /// Informs about integrity of signature
        /// </summary>
        public SignatureIntegrity Integrity { get; set; }

        /// <summary>
        /// this tells with which hash algorithm the signature is signed with
        /// </summary>
        public string HashAlgorithmOid { get; set; }

        /// <summary>
        /// this tells with which signature algorithm the signature is signed with
        /// </summary>
        public string SignatureAlgorithmOid { get; set; }

        /// <summary>
        /// Delivers true if there was another revision after the signing
        /// </summary>
        public bool RevisionAddedAfterSignature { get; set; }

        /// <summary>
        /// Computed length of all contents excluding signature
        /// </summary>
        public int OriginalDataLength { get; set; }

        /// <summary>
        /// Indicates whether this is a certifying signature.
        /// </summary>
        public bool Certified { get; set; }

        /// <summary>
        /// Returns the outcome of time validation of the signature.
        /// </summary>
        public ValidateTimeResult TimeTrustState { get; set; }

        /// <summary>
        /// Gets the filter string of the signature handler taht was used for verification.
        /// </summary>
        public string Filter { get; private set; }

        /// <summary>
        /// Returns information about the Long-Term Validation data.
        /// </summary>
        public LongTermValidationInformation LongTermValidationInformation { get; set; }

        #endregion

    }
}
