/*
 * Turns a ViewSonic driver result code into an exception.
 */
using System;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Exceptions
{
    public partial class ViewSonicTabletCoreDriverException : ApplicationException
    {
        /// <summary>
        /// Only the enum's default value counts as success, and any other code throws with the
        /// caller name attached.
        /// </summary>
        public static void CheckResult(string caller, VS_Error resultCode)
        {
            if (resultCode == default(VS_Error))
            {
                return;
            }

            throw new ViewSonicTabletCoreDriverException(caller, resultCode);
        }
    }
}
