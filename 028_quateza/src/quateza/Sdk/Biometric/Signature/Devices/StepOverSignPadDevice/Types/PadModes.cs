/*
 * Operating modes of a StepOver pad, stored in one byte; 0xFF stands for a mode that is not
 * recognized.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types
{
    [CLSCompliant(false)]
    public enum PadModes : byte
    {
        Signature = 0x00,
        CustomerLogo = 0x01,
        Calibrate = 0x02,
        SignatureBmpPrepare = 0x03,
        SignatureBmpRun = 0x04,
        DocView = 0x05,
        DocSign = 0x06,
        Configuration = 0x07,
        PadOpenSign = 0x08,
        PadOpenDirect = 0x09,
        Unknown = 0xFF
    }
}
