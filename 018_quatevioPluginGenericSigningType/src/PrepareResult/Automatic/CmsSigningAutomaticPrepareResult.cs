/*
 * Adds two common-name strings to the automatic base result; both start null.
 */
namespace quatevio.Plugin.GenericSigning.Types.v3.Types.PrepareResult.Automatic
{
    public class CmsSigningAutomaticPrepareResult : BaseAutomaticPrepareResult
    {
        public string CertificateCommonName { get; set; }
        public string IssuerCommonName { get; set; }
    }
}
