using System;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Exceptions
{
    public partial class En11DriverException : ApplicationException
    {
        /// <summary>
        /// A failed return code alone does not throw; the decision rests on the driver's last
        /// error.
        /// </summary>
        public static void CheckResult(string caller, ENTD_Retcode resultCode, ENTD_TypeError? ignoreOnError = null)
        {
            if (resultCode == ENTD_Retcode.ENTD_OK) return;

            // The last error is always logged on failure, even when it is ignored afterwards.
            var lastError = En11Driver.GetLastError();
            SdkLogging.Log($"En11Driver.GetLastDeviceError = {lastError}");

            // No exception when the last error is ENTD_ERR_NOERR or equals ignoreOnError.
            if (lastError != ENTD_TypeError.ENTD_ERR_NOERR && 
                (!ignoreOnError.HasValue || ignoreOnError != (ENTD_TypeError)lastError))
            {
                throw new En11DriverException(caller, lastError);
            }
        }
    }
}
