namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    /// <summary>
    /// Die Klasse representiert die Zertifikateinformationen im von StepOver bereitgestellten Datencontainerformat.
    /// </summary>
    public class StepOverDataEncryptionCertificateInfo
    {
        /// <summary>
        /// Der Zertifikatfingerabdruck
        /// </summary>
        public string Thumbprint { get; set; }

        /// <summary>
        /// Der Subjektname des Zertifikates
        /// </summary>
        public string Subject { get; set; }
    }
}
