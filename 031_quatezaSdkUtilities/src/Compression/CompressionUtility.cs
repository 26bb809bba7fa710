/*
 * Compresses and decompresses byte arrays with DeflateStream, either as bare Deflate data or
 * wrapped in a zlib container. The zlib form adds a two-byte header and a big-endian Adler-32
 * trailer computed by ComputeHash. Uncompress reads both forms by skipping a two-byte header
 * whenever the first byte is 0x78.
 */
using System.IO;
using System.IO.Compression;

namespace quateza.Sdk.Utilities.Compression
{
    public static class CompressionUtility
    {
        public static byte[] Compress(byte[] inData, CompressionLevel compressionLevel = CompressionLevel.Optimal)
        {
            using (var outMemoryStream = new MemoryStream())
            {
                using (var outZStream = new DeflateStream(outMemoryStream, compressionLevel))
                {
                    outZStream.Write(inData, 0, inData.Length);
                    // Closing the Deflate stream flushes its final block into the MemoryStream,
                    // and MemoryStream.ToArray still works after the stream is closed, so the
                    // returned bytes are complete.
                    outZStream.Close();

                    return outMemoryStream.ToArray();
                }
            }
        }


        // Compress using DeflateStream (equivalent to zlib.Compress)
        public static byte[] CompressZLibCompatible(byte[] inData, CompressionLevel compressionLevel = CompressionLevel.Optimal)
        {
            using (var outMemoryStream = new MemoryStream())
            {
                // zlib header (RFC 1950)
                outMemoryStream.WriteByte(0x78); // CMF
                // Each FLG value makes the 16-bit header a multiple of 31, as zlib requires:
                // 0x78DA is 30938 = 31 × 998, 0x7801 is 30721 = 31 × 991, and 0x789C is 30876 = 31
                // × 996.
                switch (compressionLevel)
                {
                    case CompressionLevel.Optimal:
                        outMemoryStream.WriteByte(0xDA); // FLG
                        break;
                    case CompressionLevel.Fastest:
                    case CompressionLevel.NoCompression:
                        outMemoryStream.WriteByte(0x01); // FLG
                        break;
                    default:
                        outMemoryStream.WriteByte(0x9C); // FLG
                        break;
                }

                // leaveOpen is true so disposing the Deflate stream flushes its last block without
                // closing outMemoryStream, which still has to receive the checksum.
                using (var deflateStream = new DeflateStream(outMemoryStream, compressionLevel, true))
                {
                    deflateStream.Write(inData, 0, inData.Length);
                }

                // The checksum covers the uncompressed input, not the compressed bytes.
                var adler = ComputeHash(inData);

                // Written most significant byte first, as the zlib trailer requires.
                outMemoryStream.WriteByte((byte)(adler >> 24));
                outMemoryStream.WriteByte((byte)(adler >> 16));
                outMemoryStream.WriteByte((byte)(adler >> 8));
                outMemoryStream.WriteByte((byte)(adler >> 0));

                return outMemoryStream.ToArray();
            }
        }


        /// <summary>
        /// Adler-32: a starts at 1 and b at 0, and both are kept below 65521 so the sums never
        /// overflow a uint. For input {1}, a and b both become 2, giving 0x00020002; empty input
        /// gives 1.
        /// </summary>
        private static uint ComputeHash(byte[] input)
        {
            const uint modAdler = 65521;

            var a = 1u;
            var b = 0u;

            foreach (var v in input)
            {
                a = (a + v) % modAdler;
                b = (b + a) % modAdler;
            }

            return b << 16 | a;
        }

        public static byte[] Uncompress(byte[] inData)
        {
            // An empty array throws IndexOutOfRangeException here. The trailing checksum of zlib
            // data stays in the buffer and is not checked.
            var headerLength = inData[0] == 0x78 ? 2 : 0;

            using (var outMemoryStream = new MemoryStream())
            {
                outMemoryStream.Write(inData, headerLength, inData.Length - headerLength);
                outMemoryStream.Flush();
                // Rewinding is needed because the Deflate stream reads from the current position,
                // which sits at the end after Write.
                outMemoryStream.Position = 0;

                using (var outZStream = new MemoryStream())
                {
                    using (var deflateStream = new DeflateStream(outMemoryStream, CompressionMode.Decompress))
                    {
                        deflateStream.CopyTo(outZStream);
                        deflateStream.Close();

                        return outZStream.ToArray();
                    }
                }
            }
        }
    }
}
