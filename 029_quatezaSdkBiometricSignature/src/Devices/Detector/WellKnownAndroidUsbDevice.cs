using System.Text.RegularExpressions;
using quateza.Sdk.Biometric.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    /// A well known android usb device
    /// </summary>
    public class WellKnownAndroidUsbDevice : WellKnownDevice
    {
        /// <summary>
        /// USB HID Device's unique vendor ID for Google.
        /// </summary> 
        public const string GoogleVid = "18D1";

        public WellKnownAndroidUsbDevice(string friendlyName, string productId, string vendorId)
            : base(WellKnownDeviceType.AndroidUsb, productId, vendorId, null, friendlyName, typeof(AndroidUsbDevice.AndroidUsbDeviceControl), friendlyName)
        {
        }

        /// <summary>
        /// Determines whether HidConnectionSettings are for android accessory mode.<para/>
        /// Detects if the specified hidConSettings are from an USB HID Device of (presumably) a signature pad.
        /// </summary>
        public static bool AreHidConnectionSettingsForAccessoryMode(string hidPath)
        {
            // Null or empty paths are never accessory mode.
            if (!string.IsNullOrEmpty(hidPath))
            {
                string toCheck = hidPath.ToLowerInvariant();
                // Both the Google vendor with the accessory hardware id and an
                // interface/collection suffix from mi_0–2 and col01–03 must appear in the
                // lower-cased path.
                return toCheck.Contains(GoogleVid.ToLowerInvariant() + "&" + WellKnownDevices.AndroidUsbDeviceHardwareIdUsbIfClass0Subclass0_Protocol0) &&
                       Regex.IsMatch(toCheck, @"do\&mi_[0-2]\&col0[1-3]");
            }
            return false;
        }
    }
}
