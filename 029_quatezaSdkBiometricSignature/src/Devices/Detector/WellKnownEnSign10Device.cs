using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    /// device List for EnSign10
    /// </summary>
    public class WellKnownEnSign10Device : WellKnownEnSignDevice
    {
        public override bool IsNativeDynamicDeviceLibraryLoaded()
        {
            // Reports whether the native library behind the EnSign 10 driver singleton has loaded.
            return En10Driver.Instance.IsNativeLibraryLoaded;
        }
    }
}
