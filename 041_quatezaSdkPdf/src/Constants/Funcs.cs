using System.IO;
using System.Linq;

namespace quateza.Sdk.Pdf
{
    /// <summary>
    /// Small helpers that the LTV code and the document's static constructor call.
    /// </summary>
    internal static class Funcs
    {
        /// <summary>
        /// True when both arrays hold the same bytes in the same order.
        /// </summary>
        public static bool ByteArrayCompare(byte[] a, byte[] b)
        {
            return a == b || (a != null && b != null && a.SequenceEqual(b));
        }
    }

    internal static class FileUtilities
    {
        /// <summary>
        /// The directory PDFNet writes its temporary files to.
        /// </summary>
        public static string GetTempDirectory()
        {
            return Path.GetTempPath();
        }
    }
}
