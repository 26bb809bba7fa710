/*
 * Wraps the native GWQ_GetSignData entry point, which fills a caller-allocated byte buffer with
 * signature text, and turns a successful result into a parsed CentermSignature.
 */
using System;
using System.Runtime.InteropServices;
using quateza.Sdk.Biometric.Signature.Devices.Centerm.Exceptions;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.Centerm.Native
{
    public static class CentermA10Driver
    {
        [DllImport("Centerm.dll", EntryPoint = "GWQ_GetSignData", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern CentermError GetSignData(Int32 nTimeOut, IntPtr pSignBuf, Int32 nMaxLen);

        /// <summary>
        /// Runs before the first use of the class and loads the embedded native library so the
        /// DllImport can resolve.
        /// </summary>
        static CentermA10Driver()
        {
            NativeDllManager.LoadEmbeddedResourceDll($"{nameof(Biometric)}.{nameof(Signature)}.Devices.Centerm.Native.Centerm.dll", out _, false);
        }

        public static CentermError GetSignData(int nTimeOut, int nMaxLen, out CentermSignature resultSignature)
        {
            byte[] signCharacters = default;

            // The unmanaged buffer is nMaxLen bytes and is freed in the finally block on every
            // path, including when parsing throws.
            var p = Marshal.AllocHGlobal(nMaxLen);

            try
            {
                var result = GetSignData(nTimeOut, p, nMaxLen);

                if (result == CentermError.ERR_SUCCESS)
                {
                    signCharacters = new byte[nMaxLen];
                    // The whole buffer is copied and decoded as UTF-8, not just up to a
                    // terminator; parsing then picks out the header and the strokes by pattern.
                    Marshal.Copy(p, signCharacters, 0, signCharacters.Length);

                    resultSignature = CentermSignature.FromSignatureString(System.Text.Encoding.UTF8.GetString(signCharacters));
                }
                else
                {
                    resultSignature = null;
                }

                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }
    }
}
