/*
 * Topaz SigGem pad models, numbered 0 to 2.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Devices.TopazDevice
{
    [CLSCompliant(false)]
    public enum TopazSignPadDeviceType
    {
        SigGemColor57 = 0,

        SigGem4x5SE = 1,

        SigGem1x5 = 2

    }
}
