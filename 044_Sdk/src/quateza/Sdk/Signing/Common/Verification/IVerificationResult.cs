/*
 * Carries the outcome of a signature verification as settable properties: integrity of the
 * signature value, the digest and signature algorithm identifiers, timestamp trust, signing
 * certificate validation and long-term validation data.
 */
using quateza.Sdk.Signing.Common.Verification.Timestamp;

namespace quateza.Sdk.Signing.Common.Verification
{
    public interface IVerificationResult
    {
        Common.Verification.SignatureIntegrity Integrity { get; set; }
        string HashAlgorithmOid { get; set; }
        string SignatureAlgorithmOid { get; set; }

        quateza.Sdk.Signing.Common.Verification.Timestamp.ValidateTimeResult TimeTrustState { get; set; }

        quateza.Sdk.Signing.Common.Verification.CertificateValidationResult SigningCertificateInformation { get; set; }

        quateza.Sdk.Signing.Common.Verification.LongTermValidationInformation LongTermValidationInformation { get; set; }
    }
}
