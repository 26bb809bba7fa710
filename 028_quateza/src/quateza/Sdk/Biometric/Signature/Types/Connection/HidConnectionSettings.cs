/*
 * Immutable settings for a HID connection: a device path and two unsigned 32-bit handles, fixed at
 * construction and exposed through read-only properties.
 */
using System;
using System.IO.Ports;

namespace quateza.Sdk.Biometric.Signature.Types.Connection
{
    public class HidConnectionSettings : IConnectionSettings
    {
        /// <summary>
        /// Values are stored as given, with no checks.
        /// </summary>
        public HidConnectionSettings(String hidPath, UInt32 hidDeviceHandle, UInt32 usbDeviceHandle)
        {
            this.HidPath = hidPath;
            this.HidDeviceHandle = hidDeviceHandle;
            this.UsbDeviceHandle = usbDeviceHandle;
        }

        public string HidPath { get; }

        public UInt32 HidDeviceHandle { get; }

        public UInt32 UsbDeviceHandle { get; }
    }
}
