namespace quateza.Sdk.Biometric.Signature.Devices.Centerm.Native
{
    using System;
    using System.Text;
    using System.Runtime.InteropServices;
    using quateza.Sdk.Utilities;
    using quateza.Sdk.Biometric.Signature.Devices.Centerm.Exceptions;

    /// <summary>
    /// Loads the native library dynamically and exposes a single blocking call, GetSignData. It
    /// uses the same lazy singleton pattern as the other device wrapper.
    /// </summary>
    public class CentermA10Driver : AbstractExportDynamicDeviceLibrary
    {
        #region public constants

public const string NativeDllName = "Centerm.dll";

private CentermA10Driver()
    : base(NativeDllName)
{
}

        #endregion

        protected override void Dispose(bool disposing)
        {
            lock (padlock)
            {
                instance = null;
            }
        }

        public static CentermA10Driver Instance
        {
            get
            {
                lock (padlock)
                {
                    return instance ?? (instance = new CentermA10Driver());
                }
            }
        }

        private static CentermA10Driver instance;
        private static readonly object padlock = new object();

        #region public functions
    
        public override DynamicDeviceLibraryType GetDynamicDeviceLibraryType() { return DynamicDeviceLibraryType.Centerm; }

        /// <summary>
        /// This function wait and get the sign data, and store it in the buffer provided</summary>
        /// <param name="resultSignature">Returns the result signature.</param>
        /// <param name="nTimeOut">Timeout.(in seconds) 0:wait return. Other:milliseconds to return if new sign does not arrive. (The default time by Centerm library is 5 seconds)</param>
        /// <param name="nMaxLen">Maximum sign buff size.(in Byte)
        /// 0 : use pulgin's default(10000).
        /// Other : use user's setting(KB:ex,1--1024).
        /// ATTENTION : Be greater than or equal to 10000.</param>
        /// <returns>GWQ_SUCCESS if the data was read successfully
        /// GWQ_TIMEOUT if the timeout occured and no data is available
        /// GWQ_FAILED if internal a system problem was indentified.</returns>

        public CentermError GetSignData(int nTimeOut, int nMaxLen, out CentermSignature resultSignature)
        {
            // Reports ERR_FAILED when the native library is missing. Callers therefore treat a
            // missing library like an ordinary failed session rather than an exception.
            if (!IsNativeLibraryLoaded)
            {
                resultSignature = null;
                SdkLogging.Log("CentermA10Driver wasn't successfully loaded!", null);
                return CentermError.ERR_FAILED;
            }

            // nMaxLen bytes (or the driver's default of 10000 when nMaxLen is 0) of unmanaged memory
            // are allocated on each call and released in the finally block, even when the native call throws.
            int bufferLen = nMaxLen == 0 ? 10000 : nMaxLen;
            var pSingData = Marshal.AllocHGlobal(bufferLen);

            try
            {
                CentermError ret = GWQ_GetSignData(nTimeOut, pSingData, nMaxLen);
                if (ret == CentermError.ERR_SUCCESS)
                {
                    byte[] bSingData = new byte[bufferLen];
                    // The whole buffer is copied and decoded, not just the filled part. Any bytes
                    // the driver did not write end up in the decoded string as well.
                    Marshal.Copy(pSingData, bSingData, 0, bSingData.Length);
                    resultSignature = CentermSignature.FromSignatureString(Encoding.UTF8.GetString(bSingData));
                }
                else
                    resultSignature = null;

                return ret;
            }
            finally
            {
                Marshal.FreeHGlobal(pSingData);
            }
        }

        #endregion

        #region imported native functions
// ReSharper disable InconsistentNaming
        /// <summary>
        /// This function wait and get the sign data, store it in the buffer provided .</summary>
        /// <param name="nTimeOut">Timeout. (in seconds) 0:wait return. Other:millisecond to return if not read the new sign data. (The default time by Centerm library is 5 seconds)</param>
        /// <param name="pbBuffer">Pointer to a data buffer allocated for sign data.</param>
        /// <param name="nMaxLen">Maximum sign buff size. (in Byte)
        /// 0 : use pulgin's default(10000).
        /// Other : use user's setting(KB:ex,1--1024).
        /// ATTENTION : Be greater than or equal to 10000.</param>
        /// <returns>GWQ_SUCCESS if the data was read successfully
        /// GWQ_TIMEOUT if the timeout occured and no data is available
        /// GWQ_FAILED if internal a system problem was indentified.</returns>
        [DllImport(NativeDllName, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern CentermError GWQ_GetSignData(int nTimeOut, IntPtr pbBuffer, int nMaxLen);

        // ReSharper restore InconsistentNaming
        #endregion


    }
}
