namespace quateza.Sdk.Signing.Common.Verification.Certificate
{
    /// <summary>
    /// Enumeration of possible certificate errors
    /// </summary>
    public enum CertificateErrors
    {
        /// <summary>
        /// Certificate verification successful
        /// </summary>
        None,

        /// <summary>
        /// OCSP for the certificate could not be found, thus we're not certain whether it has been revoked
        /// </summary>
        OcspNotAvailable,

        /// <summary>
        /// OCSP for the certificate couldn't determine whether the certificate has been revoked
        /// </summary>
        OcspStatusUnknown,

        /// <summary>
        /// OCSP for the certificate returned the state "revoked"
        /// </summary>
        OcspStatusRevoked,

        /// <summary>
        /// The OCSP response signature is broken
        /// </summary>
        OcspSignatureInvalid,

        /// <summary>
        /// The OCSP response signing certification is not trusted
        /// </summary>
        OcspSigningCertUntrusted,

        /// <summary>
        /// The OCSP response does not not apply to the timespan of the document signature
        /// </summary>
        OcspTimeIncompatibility,

        /// <summary>
        /// This error has never been used by the Sdk
        /// </summary>
        CertificateIntegrityFailed = 8,

        /// <summary>
        /// The Certificate Revocation Lists could not be acquired
        /// </summary>
        CrlNotAvailable,

        /// <summary>
        /// The certificate couldn't get verified by the CRL because the status is unknown
        /// </summary>
        CrlStatusUnknown,

        /// <summary>
        /// The CRL states that the certificate is revoked
        /// </summary>
        CrlStatusRevoked,

        /// <summary>
        /// The original CRL is invalid
        /// </summary>
        CrlSignatureInvalid,

        /// <summary>
        /// This CRL does not apply to the timespan of the initial document signature
        /// </summary>
        CrlTimeIncompatibility,

        /// <summary>
        /// Neither OCSP nor CRL could be retrieved
        /// </summary>
        OcspAndCrlNotAvailable,

        /// <summary>
        /// Due to an expanded security setting the root ca certificate was not found
        /// </summary>
        RootCertificateNotFound,

        /// <summary>
        /// Certificate is valid according to OCSP/CRL data but the signing time was not
        /// inside the certificate usage time as defined in the validfrom/validto fields.
        /// </summary>
        /// <remarks>Only used if a security setting is set to allow such certificate usage (e.g. when using AdES-T documents)</remarks>
        SignatureTimeInvalidAccordingToCertificateModel,

        /// <summary>
        /// The certificate has expired
        /// </summary>
        CertificateExpired,

        /// <summary>
        /// Certificate is not valid yet (signing time is before value of validFrom-field)
        /// </summary>
        CertificateNotValidYet
    }
}
