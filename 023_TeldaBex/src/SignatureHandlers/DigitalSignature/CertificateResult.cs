namespace TeldaBex.SignatureHandlers.DigitalSignature
{
    /// <summary>
    /// Outcome of the revocation check of a signing certificate.
    /// </summary>
    public class CertificateResult
    {
        public bool CrlChecked { get; set; }
        public bool Revoked { get; set; }
    }
}
