/*
 * Turns a Centerm driver result code into an exception. Success, timeout, failed and cancel return
 * quietly, and any other code throws a CentermDriverException carrying the caller name and the
 * code.
 */
using System;
using quateza.Sdk.Biometric.Signature.Devices.Centerm.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.Centerm.Exceptions
{
    public partial class CentermDriverException : ApplicationException
    {
        public static void CheckResult(string caller, CentermError resultCode)
        {
            if (resultCode == CentermError.ERR_SUCCESS || resultCode == CentermError.ERR_TIMEOUT || resultCode == CentermError.ERR_FAILED || resultCode == CentermError.ERR_CANCEL)
            {
                return;
            }

            throw new CentermDriverException(caller, resultCode);
        }
    }
}
