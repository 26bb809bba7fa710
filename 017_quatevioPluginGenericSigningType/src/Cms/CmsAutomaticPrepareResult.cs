namespace quatevio.Plugin.GenericSigning.Types.v2.Types.Cms
{
    /// <summary>
    /// Class containing the result of the automatic preparation including information CMS signing in needs
    /// </summary>
    public class CmsAutomaticPrepareResult : BaseAutomaticPrepareResult
    {
        /// <summary>
        /// Gets or sets the commonName part of certificate subject 
        /// </summary>
        public string CertificateCommonName
        {
            // A plain string with no checks, so it may be null or empty if the plugin leaves it
            // unset.
            get; set;
        }

        /// <summary>
        /// Gets or sets the commonName part of the issuer of the certificate
        /// </summary>
        public string IssuerCommonName
        {
            // Like CertificateCommonName, only the commonName of the issuer, not its full
            // distinguished name.
            get; set;
        }
    }
}
