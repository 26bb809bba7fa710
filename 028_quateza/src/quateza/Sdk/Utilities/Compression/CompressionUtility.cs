/*
 * Compresses and decompresses zlib data with the zlib library's ZOutputStream. Each byte-array
 * overload wraps its input in a MemoryStream and forwards to the stream overload. That overload
 * copies the input through a ZOutputStream writing into outStream and then calls finish. Overloads
 * without a level use BestCompression.
 */
using System.IO;
using zlib;

namespace quateza.Sdk.Utilities.Compression
{
    public static class CompressionUtility
    {
        public const CompressionLevels DefaultCompressionLevel = CompressionLevels.BestCompression;

        public static void CopyStream(Stream input, Stream output)
        {
            // The buffer is as long as the whole input, so a seekable stream is usually copied in
            // a single read; an empty input writes nothing but still flushes.
            byte[] bytes = new byte[input.Length];
            int read;
            while ((read = input.Read(bytes, 0, bytes.Length)) > 0)
                output.Write(bytes, 0, read);
            output.Flush();
        }

        public static void CompressZLib(byte[] inData, Stream outStream)
        {
            CompressZLib(inData, outStream, CompressionLevels.BestCompression);
        }

        public static void CompressZLib(byte[] inData, Stream outStream, CompressionLevels compressionLevel)
        {
            using (var inStream = new MemoryStream(inData))
            {
                CompressZLib(inStream, outStream, compressionLevel);
            }
        }

        public static void CompressZLib(Stream inStream, Stream outStream)
        {
            CompressZLib(inStream, outStream, CompressionLevels.BestCompression);
        }


        public static void CompressZLib(Stream inStream, Stream outStream, CompressionLevels compressionLevel)
        {
            // finish writes out the remaining compressed bytes; neither stream is disposed here,
            // so both stay owned by the caller.
            var o = new ZOutputStream(outStream, (int)compressionLevel);
            CopyStream(inStream, o);
            o.finish();
        }

        public static void UncompressZLib(byte[] inData, Stream outStream)
        {
            using (var inStream = new MemoryStream(inData))
            {
                UncompressZLib(inStream, outStream);
            }
        }

        public static void UncompressZLib(Stream inStream, Stream outStream)
        {
            // Without a level the ZOutputStream inflates, so compressed bytes written into it come
            // out decompressed in outStream.
            var o = new ZOutputStream(outStream);
            CopyStream(inStream, o);
            o.finish();
        }



        /// <summary>
        /// Values are zlib's levels, 1 through 9, with -1 selecting the library default.
        /// </summary>
        public enum CompressionLevels
        {
            BestSpeed = 1,
            BestCompression = 9,
            DefaultCompression = -1
        };
    }
}
