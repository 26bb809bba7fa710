/*
 * Adds two common-name strings to the signing prepare result; both start null.
 */
namespace quatevio.Plugin.GenericSigning.Types.v3.Types.PrepareResult
{
    public class CmsSigningPrepareResult : BaseSigningPrepareResult
    {
        public string CertificateCommonName { get; set; }
        public string IssuerCommonName { get; set; }
    }
}
