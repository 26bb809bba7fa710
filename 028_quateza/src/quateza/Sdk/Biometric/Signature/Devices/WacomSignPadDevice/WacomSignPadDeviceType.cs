using System;

namespace quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice
{
    /// <summary>
    /// Defines models of Wacom SignPad devices. Used as parameter to InstantiateDevices and Config methods
    /// </summary>

    [CLSCompliant(false)]
    public enum WacomSignPadDeviceType :short
    {
        /// <summary>
        /// Values are not contiguous: 0xA6 and 0xA7 are unused, so never iterate by incrementing.
        /// </summary>
        Stu500 = 0xA1,
        Stu300 = 0xA2,
        Stu520 = 0xA3,
        Stu430 = 0xA4,
        Stu530 = 0xA5,
        Stu540 = 0xA8,
    }
}
