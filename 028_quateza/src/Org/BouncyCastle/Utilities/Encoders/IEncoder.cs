using System.IO;

namespace Org.BouncyCastle.Utilities.Encoders
{
    /// <summary>
    /// Encode and decode byte arrays (typically from binary to 7-bit ASCII
    /// encodings).
    /// </summary>
    public interface IEncoder
    {
		/// <summary>
		/// Each method writes its result to outStream and returns the number of bytes written.
		/// </summary>
		int Encode(byte[] data, int off, int length, Stream outStream);

		int Decode(byte[] data, int off, int length, Stream outStream);

		int DecodeString(string data, Stream outStream);
    }
}
