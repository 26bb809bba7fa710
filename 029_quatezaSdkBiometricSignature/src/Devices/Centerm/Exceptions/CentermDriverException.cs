/*
 * Turns a Centerm driver result into an exception: success, timeout, failed and cancel return
 * silently, and any other code throws with the caller's description and that code.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.Centerm.Exceptions
{
    using System;

    public partial class CentermDriverException : ApplicationException
    {
        public static void CheckResult(string caller, CentermError resultCode)
        {
            if (resultCode == CentermError.ERR_SUCCESS
                || resultCode == CentermError.ERR_TIMEOUT
                || resultCode == CentermError.ERR_FAILED
                || resultCode == CentermError.ERR_CANCEL)
            {
                return;
            }

            throw new CentermDriverException(caller, resultCode);
        }
    }
}
