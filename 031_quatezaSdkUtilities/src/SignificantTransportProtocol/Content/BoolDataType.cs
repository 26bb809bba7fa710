/*
 * Encodes a bool as four bytes: a 16-bit type id of 4 followed by a 16-bit 1 or 0. Decoding reads
 * the second short and treats only exactly 1 as true.
 */
namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Content
{
    using System.IO;
    
    public partial class BoolDataType : DataType
    {
        public BoolDataType(byte[] data, int startIdx) : base(data, startIdx, 4)
        {
        }

        public BoolDataType(bool value) : base(value)
        {
        }

        public static int TypeLength = 4;

        protected override int InitWithBytes(byte[] data, int startIdx)
        {
            // Skips the two-byte type id; any short other than 1, for example 2, decodes as false.
            this.Value = System.BitConverter.ToInt16(data, startIdx + 2) == 1;
            return BoolDataType.TypeLength;
        }

        public override byte[] ToBytes()
        {
            using (MemoryStream memoryStream = new MemoryStream()) {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream)) {
                    binaryWriter.Write((short)4);
                    binaryWriter.Write(((bool)this.Value) ? ((short)1) : ((short)0));
                }
                return memoryStream.ToArray();
            }
        }
    }
}
