using System.Security.Cryptography.Xml;
using quateza.Sdk.Signing.Common.Verification;
using quateza.Sdk.Signing.Common.Verification.Timestamp;

namespace quateza.Sdk.Signing.Pkcs7
{
    /// <summary>
    /// Per-signature outcome of verifying a PKCS#7 container: integrity, certificate, time trust,
    /// algorithms and CAdES level.
    /// </summary>
    public class Pkcs7SignatureVerificationResult : IVerificationResult
    {
        public Pkcs7SignatureVerificationResult(SignatureIntegrity integrity, CertificateValidationResult signingCertificateValidationResult,
            ValidateTimeResult timeTrustState, string signatureAlgorithmOid, string hashAlgorithmOid)
        {
            Integrity = integrity;
            SigningCertificateInformation = signingCertificateValidationResult;
            TimeTrustState = timeTrustState;
            SignatureAlgorithmOid = signatureAlgorithmOid;
            HashAlgorithmOid = hashAlgorithmOid;
        }

        /// <summary>
        /// Gets or sets the result of the signer certificate&#39;s validation.
        /// </summary>
        public CertificateValidationResult SigningCertificateInformation { get; set; }

        /// <summary>
        /// Gets or sets the result of the LTV verification.
        /// </summary>
        public LongTermValidationInformation LongTermValidationInformation { get; set; }

        /// <summary>
        /// Gets or sets the result of the signature&#39;s integrity check.
        /// </summary>
        public SignatureIntegrity Integrity { get; set; }

        /// <summary>
        /// Gets or sets the hash algorithm oid.
        /// </summary>
        public string HashAlgorithmOid { get; set; }

        /// <summary>
        /// Gets or sets the signature algorithm oid.
        /// </summary>
        public string SignatureAlgorithmOid { get; set; }

        /// <summary>
        /// Gets or sets the time trust state.
        /// </summary>
        public ValidateTimeResult TimeTrustState { get; set; }

        /// <summary>
        /// Identifier of this signature within the verification result.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// CAdES level reached by this signature.
        /// </summary>
        public Pkcs7Verifier.CadesLevels CadesLevel { get; set; }

        /// <inheritdoc />
        public string CounterSignatureForId { get; set; }
    }
}
