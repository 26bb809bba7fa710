/*
 * Turns En11 driver return codes into exceptions, replacing the return code with the driver's last
 * error code and description.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native;
using quateza.Sdk.FoundationManager;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Exceptions
{
    public partial class En11DriverException : ApplicationException
    {
        public const int ENTD_ERR_NONE = 0;

        /// <summary>
        /// Only ENTD_RET_OK passes; the caller string names the failed driver call in the
        /// exception.
        /// </summary>
        public static void CheckResult( String caller, ENTD_Retcode resultCode )
        {
            if ( resultCode == ENTD_Retcode.ENTD_RET_OK )
                return;

            KeyValuePair<int, string> lastError = En11Driver.Instance.GetLastError();
            // A failing return code is raised even when the last error reads as none.
            SdkLogging.Log( String.Format( "ENTD_GetLastError returned: inteneral code={0}, description={1}, wrapping that inside En11DriverException ...", lastError.Key, lastError.Value ), null );
            // The last error's code and description go into the exception; the return code itself
            // is not passed on.
            throw new En11DriverException( caller, lastError.Key, lastError.Value );
        }
    }
}
