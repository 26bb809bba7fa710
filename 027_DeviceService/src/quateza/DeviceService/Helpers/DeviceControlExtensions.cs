using System;
using quateza.Sdk.Biometric.Signature.Devices;

namespace quateza.DeviceService.Helpers
{
    /// <summary>
    /// Kinds of pads the hubs treat differently.
    /// </summary>
    public static class DeviceControlExtensions
    {
        /// <summary>
        /// True when the control or its implementation is a T, which is then handed out.
        /// </summary>
        public static bool IsTypeOf<T>(this DeviceControl device, out T value) where T : class
        {
            value = device as T ?? device?.DeviceImplementation as T;
            return value != null;
        }

        /// <summary>
        /// Screen devices can show the sign form on any screen.
        /// </summary>
        public static bool IsAnyScreenDevice(this DeviceControl device)
        {
            return device.IsScreenDevice;
        }

        /// <summary>
        /// A pad with a display of its own shows the document pages with confirm and cancel areas.
        /// </summary>
        public static bool IsDocViewWithConfirmationDevice(this DeviceControl device)
        {
            return !device.IsScreenDevice && device.ExpectedImageSize.Width > 0 && device.ExpectedImageSize.Height > 0;
        }

        public static bool IsStepOverSignScreenDevice(this DeviceControl device)
        {
            return IsScreenNamed(device, "StepOver");
        }

        public static bool IsOviliumSignScreenDevice(this DeviceControl device)
        {
            return IsScreenNamed(device, "Ovilium");
        }

        private static bool IsScreenNamed(DeviceControl device, string vendor)
        {
            return device.IsScreenDevice && device.FriendlyName != null && device.FriendlyName.IndexOf(vendor, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
