/*
 * Records the outcome of verifying one signature in a PKCS#7/CMS object: integrity, the validation
 * of the signing certificate, the trust state of the signing time, and the algorithm OIDs. The
 * constructor fills these five values. Id, CadesLevel, CounterSignatureForId and
 * LongTermValidationInformation start as null or default and are assigned through their setters
 * afterwards. The properties are plain fields without checks, so the verifier that fills them
 * decides what they hold.
 */
namespace quateza.Sdk.Signing.Pkcs7
{
    using quateza.Sdk.Signing.Common.Verification;
    using quateza.Sdk.Signing.Common.Verification.Timestamp;

    public class Pkcs7SignatureVerificationResult : IVerificationResult
    {
        private CertificateValidationResult signingCertificateInformation;

        private LongTermValidationInformation longTermValidationInformation;

        private SignatureIntegrity integrity;

        /// <summary>
        /// OID of the digest algorithm, kept as text rather than mapped to Digest.DigestAlgorithms.
        /// </summary>
        private string hashAlgorithmOid;

        private string signatureAlgorithmOid;

        private ValidateTimeResult timeTrustState;

        private string id;

        /// <summary>
        /// Starts at the enum's default value until it is assigned.
        /// </summary>
        private Pkcs7Verifier.CadesLevels cadesLevel;

        private string counterSignatureForId;

        /// <summary>
        /// Fills the five values known right after verification; the remaining properties keep
        /// their defaults until they are set.
        /// </summary>
        public Pkcs7SignatureVerificationResult(SignatureIntegrity integrity, CertificateValidationResult signingCertificateValidationResult, ValidateTimeResult timeTrustState,
            string signatureAlgorithmOid, string hashAlgorithmOid)
        {
            this.Integrity = integrity;
            this.SigningCertificateInformation = signingCertificateValidationResult;
            this.TimeTrustState = timeTrustState;
            this.SignatureAlgorithmOid = signatureAlgorithmOid;
            this.HashAlgorithmOid = hashAlgorithmOid;
        }

        public CertificateValidationResult SigningCertificateInformation
        {
            get
            {
                return signingCertificateInformation;
            }
            set
            {
                signingCertificateInformation = value;
            }
        }

        public LongTermValidationInformation LongTermValidationInformation
        {
            get
            {
                return longTermValidationInformation;
            }
            set
            {
                longTermValidationInformation = value;
            }
        }

        public SignatureIntegrity Integrity
        {
            get
            {
                return integrity;
            }
            set
            {
                integrity = value;
            }
        }

        public string HashAlgorithmOid
        {
            get
            {
                return hashAlgorithmOid;
            }
            set
            {
                hashAlgorithmOid = value;
            }
        }

        public string SignatureAlgorithmOid
        {
            get
            {
                return signatureAlgorithmOid;
            }
            set
            {
                signatureAlgorithmOid = value;
            }
        }

        public ValidateTimeResult TimeTrustState
        {
            get
            {
                return timeTrustState;
            }
            set
            {
                timeTrustState = value;
            }
        }

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public Pkcs7Verifier.CadesLevels CadesLevel
        {
            get
            {
                return cadesLevel;
            }
            set
            {
                cadesLevel = value;
            }
        }

        public string CounterSignatureForId
        {
            get
            {
                return counterSignatureForId;
            }
            set
            {
                counterSignatureForId = value;
            }
        }
    }
}
