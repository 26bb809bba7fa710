using Org.BouncyCastle.Math;

namespace quateza.Sdk.Biometric.Signature.Utilities
{
    /// <summary>
    /// Converts key material between unsigned big-endian byte arrays and BouncyCastle big integers.
    /// </summary>
    internal static class BigIntegerConversion
    {
        public static BigInteger ConvertBytesToBigInteger(this byte[] bytes)
        {
            return new BigInteger(1, bytes);
        }

        public static byte[] ConvertBigIntegerToBytes(this BigInteger value)
        {
            return value.ToByteArrayUnsigned();
        }
    }
}
