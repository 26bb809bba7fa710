/*
 * Adds a Certificate byte array, null until set, to the automatic base.
 */
namespace quatevio.Plugin.GenericSigning.Types.v3.Types.PrepareResult.Automatic
{
    public class HashSigningAutomaticPrepareResult : BaseAutomaticPrepareResult
    {
        public byte[] Certificate { get; set; }
    }
}
