/*
 * Describes the EnSign 1.1 pad family for detection. Every instance shares the display name and
 * EnSign11DeviceControl and differs only in the identifier passed in. Availability is read from
 * the En11Driver native library state.
 */
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    /// device List for EnSign11
    /// </summary>
    public class WellKnownEnSign11Device : WellKnownEnSignDevice
    {
        public WellKnownEnSign11Device(string uniqueDeviceTypeIdentifier)
            : base("EnSign 1.1", typeof(EnSignDevice.EnSign11DeviceControl), uniqueDeviceTypeIdentifier)
        {
        }

        public override bool IsNativeDynamicDeviceLibraryLoaded()
        {
            return En11Driver.Instance.IsNativeLibraryLoaded;
        }
    }
}
