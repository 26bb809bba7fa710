/*
 * Compression hook: each method takes an output stream and returns a stream to write through
 * instead.
 */
using System.IO;

namespace Org.BouncyCastle.Crypto.Tls
{
    public interface TlsCompression
    {
        Stream Compress(Stream output);

        Stream Decompress(Stream output);
    }
}
