using quateza.Sdk.Biometric.Signature.Devices.SignotecDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    public class WellKnownSignotecDevice : AbstractWellKnownDynamicDevice
    {
        public override bool IsNativeDynamicDeviceLibraryLoaded()
        {
            // Depends only on whether the native Signotec pad library has loaded.
            return STPadLib.Instance.IsNativeLibraryLoaded;
        }
    }
}
