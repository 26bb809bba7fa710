/*
 * Describes one Signotec pad model for detection. It passes the device string, display name and
 * control type to the dynamic-device base with no product or vendor id. The model counts as usable
 * only once the shared STPadLib native library has loaded.
 */
using quateza.Sdk.Biometric.Signature.Devices.SignotecDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    public class WellKnownSignotecDevice : AbstractWellKnownDynamicDevice
    {
        public WellKnownSignotecDevice(string friendlyName, string devStr, System.Type controlType, string uniqueDeviceTypeIdentifier, bool allowedToBeDetectedAsUsbDevice)
            : base(WellKnownDeviceType.Other, null, null, devStr, friendlyName, controlType, uniqueDeviceTypeIdentifier, allowedToBeDetectedAsUsbDevice)
        {
        }

        public override bool IsNativeDynamicDeviceLibraryLoaded()
        {
            return STPadLib.Instance.IsNativeLibraryLoaded;
        }
    }
}
