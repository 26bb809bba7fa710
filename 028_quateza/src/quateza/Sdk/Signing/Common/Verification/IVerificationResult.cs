using quateza.Sdk.Signing.Common.Verification.Timestamp;

namespace quateza.Sdk.Signing.Common.Verification
{
    /// <summary>
    /// Defines the result of a signature verification.
    /// </summary>
    public interface IVerificationResult
    {
        /// <summary>
        /// The integrity status of the signature.
        /// </summary>
        SignatureIntegrity Integrity { get; set; }

        /// <summary>
        /// The OID of the hash algorithm.
        /// </summary>
        string HashAlgorithmOid { get; set; }

        /// <summary>
        /// The OID of the signature algorithm.
        /// </summary>
        string SignatureAlgorithmOid { get; set; }

        /// <summary>
        /// The trust state of the signing time.
        /// </summary>
        ValidateTimeResult TimeTrustState { get; set; }

        /// <summary>
        /// The validation result of the signing certificate.
        /// </summary>
        CertificateValidationResult SigningCertificateInformation { get; set; }

        /// <summary>
        /// The long term validation information.
        /// </summary>
        LongTermValidationInformation LongTermValidationInformation { get; set; }
    }

    /// <summary>
    /// This enumeration defines the status of signature integrity. ("Signaturgültigkeit / Integrität used in Unterschriftenprüfung (Vertrauensinformation))
    /// </summary>
    public enum SignatureIntegrity
    {
        /// <summary>
        /// Ok means the signed data matches; UnsupportedFormat means integrity could not be checked
        /// at all.
        /// </summary>
        Ok,
        Broken,
        UnsupportedFormat,
    }
}
