/*
 * Reads repeatedly until the requested count is filled or Read returns 0 at end of stream, since
 * one Read call may return fewer bytes than asked. Returns the total read, or 0 for a null buffer.
 */
using System.IO;

namespace quateza.Sdk.Utilities.Extensions
{
    public static class CryptoStreamExtensions
    {
        public static int NetCompatibleRead( this Stream stream, ref byte[] buffer, int offset = 0, int? count = null )
        {
            int bytesRead = 0;
            if ( buffer != null )
            {
                count = count ?? buffer.Length;
                while ( bytesRead < count )
                {
                    var read = stream.Read(buffer, offset + bytesRead, count.Value - bytesRead);
                    if ( read == 0 )
                    {
                        break;
                    }
                    bytesRead += read;
                }
            }

            return bytesRead;
        }
    }
}
