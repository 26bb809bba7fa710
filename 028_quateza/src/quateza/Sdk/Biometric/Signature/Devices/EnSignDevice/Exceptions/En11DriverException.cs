using System;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Exceptions
{
    public partial class En11DriverException : ApplicationException
    {
        /// <summary>
        /// A failed return code throws unless the driver's last error equals ignoreOnError.
        /// </summary>
        public static void CheckResult(string caller, ENTD_Retcode resultCode, ENTD_TypeError? ignoreOnError = null)
        {
            if (resultCode == ENTD_Retcode.ENTD_RET_OK) return;

            // The last error is always logged on failure, even when it is ignored afterwards.
            var lastError = En11Driver.GetLastError();
            SdkLogging.Log($"En11Driver.GetLastDeviceError = {lastError}");

            // No exception when the last error equals ignoreOnError.
            if (!ignoreOnError.HasValue || ignoreOnError != (ENTD_TypeError)lastError)
            {
                throw new En11DriverException(caller, lastError);
            }
        }
    }
}
