using System;
namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Exceptions
{
    public partial class En11DriverException : ApplicationException
    {
        public static void CheckResult(string caller, Native.ENTD_Retcode resultCode)
        {
            // A zero result returns at once. Any other result throws with the driver's last
            // error, whose key is zero when the driver recorded none.
            if (resultCode == 0)
            {
                return;
            }

            var lastError = Native.En11Driver.Instance.GetLastError();
            SdkLogging.Log($"{lastError.Key} {lastError.Value}");
            throw new En11DriverException(caller, lastError.Key, lastError.Value);
        }
    }
}
