using System;

namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native
{
    /// <summary>
    /// Zero is success and every error is negative, so any result below zero means failure.
    /// </summary>
    [CLSCompliant(false)]
    public enum VS_Error : int
    {
        /// <summary>
        ///  No Error
        /// </summary>
        ERR_NO_ERROR                = 0,

        /// <summary>
        ///  Pen Command Failed
        /// </summary>
        ERR_PEN_COMMAND_FAILED      = -1,

        /// <summary>
        ///  Memory Allocation Failed (CreateObject or CopyObject)
        /// </summary>
        ERR_OUT_OF_MEMORY           = -2,

        /// <summary>
        ///  Check Device Connection
        /// </summary>
        ERR_DEVICE_NOT_CONNECTED    = -3,

        /// <summary>
        ///  fParam or x or y Out of Range
        /// </summary>
        ERR_OUT_OF_RANGE            = -4
    };
}
