/*
 * Scriptel pad models identified by the numeric codes 1 and 2.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Devices.ScriptelDevice
{
    [CLSCompliant(false)]
    public enum ScriptelDeviceType
    {
        St1550 = 1,

        St1475 = 2
    }
}
