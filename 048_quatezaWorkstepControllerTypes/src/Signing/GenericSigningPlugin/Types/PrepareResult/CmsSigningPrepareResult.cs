/*
 * Signing prepare result that also carries certificate and issuer common names as strings.
 */
namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.PrepareResult
{
    public class CmsSigningPrepareResult: BaseSigningPrepareResult
    {
        public string CertificateCommonName { get; set; }
        public string IssuerCommonName { get; set; }
    }
}
