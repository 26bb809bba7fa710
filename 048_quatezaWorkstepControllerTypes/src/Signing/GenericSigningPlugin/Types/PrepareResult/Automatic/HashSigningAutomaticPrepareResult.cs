/*
 * An automatic prepare result that adds the certificate as a byte array, null until set.
 */
namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.PrepareResult.Automatic
{
    public class HashSigningAutomaticPrepareResult : BaseAutomaticPrepareResult
    {
        public HashSigningAutomaticPrepareResult() { }

        public byte[] Certificate { get; set; }
    }
}
