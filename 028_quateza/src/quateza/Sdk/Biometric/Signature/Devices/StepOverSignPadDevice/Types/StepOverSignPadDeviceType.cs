/*
 * StepOver pad models stored as short codes numbered 1 to 6.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types
{
    [CLSCompliant(false)]
    public enum StepOverSignPadDeviceType : short
    {
        NaturaSignPadColour = 0x1,
        NaturaSignPadMobile = 0x2,
        NaturaSignPadComfort = 0x3,
        NaturaSignPadStandard2 = 0x4,
        NaturaSignPadFlawless = 0x5,
        DuraSignPadBrilliance = 0x6
    }
}
