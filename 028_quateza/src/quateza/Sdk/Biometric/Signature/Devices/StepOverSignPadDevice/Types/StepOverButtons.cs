/*
 * Button codes stored in a byte; real buttons use 0xC8 to 0xCD, and 0 means none.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types
{
    [CLSCompliant(false)]
    public enum StepOverButtons : byte
    {
        None = 0,
        ZoomIn = 0xC8,
        ZoomOut = 0xC9,
        NextPage = 0xCA,
        PreviousPage = 0xCB,
        StartSigning = 0xCC,
        Rotate = 0xCD
    }
}
