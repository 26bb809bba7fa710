/*
 * An automatic prepare result that adds the certificate's and the issuer's common names as
 * strings.
 */
namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.PrepareResult.Automatic
{
    public class CmsSigningAutomaticPrepareResult : BaseAutomaticPrepareResult
    {
        public CmsSigningAutomaticPrepareResult() { }

        public string CertificateCommonName { get; set; }

        public string IssuerCommonName { get; set; }
    }
}
