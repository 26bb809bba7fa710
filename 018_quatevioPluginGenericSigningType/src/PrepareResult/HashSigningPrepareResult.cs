/*
 * Adds a Certificate byte array to the signing prepare result.
 */
namespace quatevio.Plugin.GenericSigning.Types.v3.Types.PrepareResult
{
    public class HashSigningPrepareResult : BaseSigningPrepareResult
    {
        public byte[] Certificate { get; set; }
    }
}
