/*
 * Signotec pad models, whose codes step by ten: 1, 11 and 21.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Devices.SignotecDevice
{
    [CLSCompliant(false)]
    public enum SignotecDeviceType
    {
        Sigma = 1,
        Omega = 11,
        DeltaSignPad = 21
    }
}
