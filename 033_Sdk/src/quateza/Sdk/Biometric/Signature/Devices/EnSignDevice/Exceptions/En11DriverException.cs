using System;
namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Exceptions
{
    public partial class En11DriverException : ApplicationException
    {
        public static void CheckResult(string caller, Native.ENTD_Retcode resultCode)
        {
            // A zero result returns at once. Otherwise the driver's last error decides the
            // outcome.
            if (resultCode == 0)
            {
                return;
            }

            var lastError = Native.En11Driver.Instance.GetLastError();
            // A non-zero result whose last error key is zero returns without throwing, so the
            // caller goes on as if the call had succeeded.
            if (lastError.Key != 0)
            {
                SdkLogging.Log($"{lastError.Key} {lastError.Value}");
                throw new En11DriverException(caller, lastError.Key, lastError.Value);
            }
        }
    }
}
