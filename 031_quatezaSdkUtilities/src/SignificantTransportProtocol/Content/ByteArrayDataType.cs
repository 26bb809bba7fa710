/*
 * Encodes a byte array as a 16-bit type id of 3, a 32-bit length, and then the raw bytes, giving a
 * six-byte header before the payload. Decoding checks the declared length against the bytes
 * remaining after the header, copies the payload into a new array, and returns the total number of
 * bytes consumed.
 */
namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Content
{
    using System;
    using System.IO;
    using quateza.Sdk.Utilities.SignificantTransportProtocol.Exceptions;

    public partial class ByteArrayDataType : DataType
    {
        public ByteArrayDataType(byte[] data, int startIdx) : base(data, startIdx, 3)
        {
        }

        public ByteArrayDataType(byte[] value) : base(value)
        {
        }

        public const int TypeHeaderLength = 6;

        protected override int InitWithBytes(byte[] data, int startIdx)
        {
            int length = System.BitConverter.ToInt32(data, startIdx + 2);
            // Rejects negative lengths and lengths past the end of data; for example, 20 bytes
            // read from startIdx 4 leave 10 payload bytes, so a length of 11 throws.
            if (length < 0 || length > data.Length - startIdx - 6) {
                throw new SignificantTransportProtocolException(string.Format("Byte Array data: data.Length {0}, startIdx {1}, dataBytes {2}.", data.Length, startIdx, length));
            }
            this.Value = new byte[length];
            try {
                System.Array.Copy(data, startIdx + 6, (byte[])this.Value, 0, length);
            } catch (Exception ex) {
                throw new SignificantTransportProtocolException(string.Format("Byte Array data: data.Length {0}, startIdx {1}, dataBytes {2}.", data.Length, startIdx, length), ex);
            }
            // Header plus payload length is the number of bytes this item consumed.
            return 6 + length;
        }

        public override byte[] ToBytes()
        {
            using (MemoryStream memoryStream = new System.IO.MemoryStream()) {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream)) {
                    binaryWriter.Write((short)3);
                    binaryWriter.Write(((byte[])this.Value).Length);
                    binaryWriter.Write((byte[])this.Value);
                }
                return memoryStream.ToArray();
            }
        }
    }
}
