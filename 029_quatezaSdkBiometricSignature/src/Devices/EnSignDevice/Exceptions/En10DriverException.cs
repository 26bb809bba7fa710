/*
 * Turns En10 driver return codes into exceptions, so each driver call can be checked in one line.
 */
using System;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Exceptions
{
    public partial class En10DriverException : ApplicationException
    {
        public static void CheckResult( String caller, ENTD_Retcode resultCode )
        {
            if ( resultCode == ENTD_Retcode.ENTD_RET_OK )
                return;

            // Carries the call label and the raw return code.
            throw new En10DriverException( caller, resultCode );
        }
    }
}
