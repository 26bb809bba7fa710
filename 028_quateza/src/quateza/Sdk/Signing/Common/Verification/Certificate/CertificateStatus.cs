namespace quateza.Sdk.Signing.Common.Verification.Certificate
{
    /// <summary>
    /// Enumeration of the possible certificate verification results
    /// </summary>
    public enum CertificateStatus
    {
        /// <summary>
        /// Certificate successfully verified (CertificateStatus.Valid)
        /// </summary>
        Valid,

        /// <summary>
        /// The Certificate was considered revoked
        /// </summary>
        Invalid,

        /// <summary>
        /// Neither CRL nor OCSP could be retrieved to verify certificate.
        /// </summary>
        Unknown
    }
}
