/*
 * Signing prepare result that also carries a certificate as raw bytes.
 */
namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.PrepareResult
{
    public class HashSigningPrepareResult: BaseSigningPrepareResult
    {
        public byte[] Certificate { get; set; }
    }
}
