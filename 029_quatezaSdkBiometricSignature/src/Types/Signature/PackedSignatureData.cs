/*
 * Holds a packet count, a packing method number and a signature string that starts empty, not
 * null.
 */
namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    internal class PackedSignatureData
    {
        public int NrOfPackets;
        public int PackingMethode;
        public string SignatureAsString = string.Empty;

        public PackedSignatureData()
        {
        }
    }
}
