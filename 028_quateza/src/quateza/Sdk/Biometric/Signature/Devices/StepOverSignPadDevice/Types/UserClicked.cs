/*
 * Byte result of a pad dialog: 0 means no click, and 1 to 3 name a button.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types
{
    [CLSCompliant(false)]
    public enum UserClicked : byte
    {
        Nothing = 0x00,
        Ok = 0x01,
        Repeat = 0x02,
        Cancel = 0x03
    }
}
