namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types
{
    /// <summary>
    /// Contains information for CMS asics signing.
    /// </summary>
    public class CmsInformation
    {
        /// <summary>
        /// Indicates if the asic signing process should be conformed to Pades for PDF signatures
        /// </summary>
        public bool PadesCompliant { get; set; }

        /// <summary>
        /// Indicates if the signing certificate chain should be included in the signature file.
        /// </summary>
        public bool IncludeSigningCertificateChain { get; set; }
    }
}
