using System;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Exceptions
{
    public partial class En10DriverException: ApplicationException
    {
        /// <summary>
        /// Throws for every return code other than ENTD_RET_OK, carrying the caller name.
        /// </summary>
        public static void CheckResult(string caller, ENTD_Retcode resultCode)
        {
            if (resultCode == ENTD_Retcode.ENTD_RET_OK) return;
            
            throw new En10DriverException(caller, resultCode);
        }
    }
}
