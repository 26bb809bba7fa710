/*
 * Describes a Topaz HID pad matched by product id together with the hid_ext qualifier. It starts
 * from generic DeviceControl placeholders, then replaces the name, identifier and control type
 * with whatever TopazDeviceSpecs.Find returns. Native availability is read from STPadLib.
 */
using quateza.Sdk.Biometric.Signature.Devices.SignotecDevice.Native;
using quateza.Sdk.Biometric.Signature.Devices.TopazDevice;
using quateza.Sdk.Utilities;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    /// a known Topaz HID device
    /// </summary>
    public class WellKnownTopazHidDevice : AbstractWellKnownDynamicDevice
    {
        public WellKnownTopazHidDevice(string pid)
            : base(WellKnownDeviceType.Other, pid, @"hid_ext", null, nameof(DeviceControl),
                typeof (DeviceControl), nameof(DeviceControl), false)
        {
            // Instances are built from WellKnownDevices static field initializers, so an exception
            // escaping here would break that class's type initialization. Instead, failures are
            // logged and the placeholders are kept.
            try
            {
                // inject specs
                var specs = TopazDeviceSpecs.Find();
                if (specs != null)
                {
                    FriendlyName = specs.FriendlyName;
                    UniqueDeviceTypeIdentifier = specs.UniqueDeviceTypeIdentifier;
                    ControlType = specs.ControlType;
                }
            }
            catch (System.Exception ex)
            {
                SdkLogging.Log("Cannot initialize TOPAZ dynamic device", ex);
            }
        }

        public override bool IsNativeDynamicDeviceLibraryLoaded()
        {
            // re-using Signotec's PADLIB, because the dependency to Topaz SDK was too unhandy
            return STPadLib.Instance.IsNativeLibraryLoaded;
        }
    }
}
