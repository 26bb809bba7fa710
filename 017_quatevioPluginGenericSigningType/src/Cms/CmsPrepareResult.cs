using quatevio.Plugin.GenericSigning.Types.v1.Types;
using quatevio.Plugin.GenericSigning.Types.v1.Types.DataFields;

namespace quatevio.Plugin.GenericSigning.Types.v2.Types.Cms
{
    /// <summary>
    /// Represents the preparation result of the automatic sign operation
    /// </summary>
    public class CmsPrepareResult : BasePrepareResult
    {
        /// <summary>
        /// Gets or sets the commonName part of certificate subject 
        /// </summary>
        public string CertificateCommonName
        {
            // Carries the same two certificate names as CmsAutomaticPrepareResult, but derives
            // from BasePrepareResult for the interactive path.
            get; set;
        }

        /// <summary>
        /// Gets or sets the commonName part of the issuer of the certificate
        /// </summary>
        public string IssuerCommonName
        {
            // A plain string with no checks; null or empty stays as given.
            get; set;
        }
    }
}
