using quateza.Sdk.Biometric.Signature.Devices.Centerm.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    /// A well known centerm device
    /// </summary>
    public class WellKnownCentermDevice : AbstractWellKnownDynamicDevice
    {
        public WellKnownCentermDevice(string pid, string vid, string devStr, System.Type controlType, string uniqueDeviceTypeIdentifier, bool allowedToBeDetectedAsUsbDevice = false)
            : base(WellKnownDeviceType.Other, pid, vid, devStr, uniqueDeviceTypeIdentifier, controlType, uniqueDeviceTypeIdentifier, allowedToBeDetectedAsUsbDevice)
        {
        }

        /// <summary>
        /// Checks if the native dynamic device library is loaded
        /// </summary>
        public override bool IsNativeDynamicDeviceLibraryLoaded()
        {
            // Reports whether the native library behind CentermA10Driver loaded, as
            // AbstractWellKnownDynamicDevice requires.
            return CentermA10Driver.Instance.IsNativeLibraryLoaded;
        }
    }
}
