/*
 * Turns driver return codes into exceptions: zero returns at once, and any other code throws
 * En10DriverException carrying the caller name and code.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Exceptions
{
    public partial class En10DriverException : ApplicationException
    {
        public static void CheckResult(string caller, Native.ENTD_Retcode resultCode)
        {
            if (resultCode == 0)
            {
                return;
            }
            throw new En10DriverException(caller, resultCode);
        }
    }
}
