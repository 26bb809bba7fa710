namespace quateza.Sdk.Utilities
{
    /// <summary>
    /// Splits a 16-bit value into its bytes, as the ISO/IEC 19794 block writers of 028 use it.
    /// </summary>
    internal static class ByteHelper
    {
        public static byte Lo(short value)
        {
            return (byte)(value & 0xFF);
        }

        public static byte Hi(short value)
        {
            return (byte)((value >> 8) & 0xFF);
        }
    }
}
