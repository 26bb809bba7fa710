using System;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Exceptions
{
    /// <summary>
    /// Exception that is thrown when the ViewSonic SDK reports errors.
    /// </summary>
    public partial class ViewSonicTabletCoreDriverException : ApplicationException
    {
        /// <summary>
        /// Checks if method call succeeded.
        /// </summary>
        /// <param name="caller">Method that is called.</param>
        /// <param name="resultCode">Result code of method call.</param>
        /// <exception cref="ViewSonicTabletCoreDriverException">Thrown when method call failed.</exception>
        public static void CheckResult(string caller, VS_Error resultCode)
        {
            // Any code other than ERR_NO_ERROR throws, and the exception carries both the caller
            // name and the code.
            if (resultCode == VS_Error.ERR_NO_ERROR) return;
            throw new ViewSonicTabletCoreDriverException(caller, resultCode);
        }
    }
}
