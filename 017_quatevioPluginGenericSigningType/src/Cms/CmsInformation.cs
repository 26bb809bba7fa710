namespace quatevio.Plugin.GenericSigning.Types.v2.Types.Cms
{
    /// <summary>
    /// Information required for CMS signing
    /// </summary>
    public class CmsInformation
    { 
        /// <summary>
        /// Indicates if the signature produced by the plugin should be PAdES compliant or not.
        /// This is only applicable to PDF documents, it has no meaning for any other document type
        /// </summary>
        public bool PadesCompliant
        {
            // Defaults to false, so PAdES compliance is off unless the caller sets it; ignored for
            // documents that are not PDF.
            get; set;
        }

        /// <summary>
        /// Indicates if the certificate chain (including the signer ones) should be contained in the
        /// signature
        /// </summary>
        public bool IncludeSigningCertificateChain
        {
            // Defaults to false, so the chain is left out unless this is set explicitly.
            get; set;
        }
    }
}
