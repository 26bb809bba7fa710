using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    /// device List for EnSign10
    /// </summary>
    public class WellKnownEnSign10Device : WellKnownEnSignDevice
    {
        /// <param name="enSign135">true for the EnSign 1.35, false for the EnSign 1.0</param>
        public WellKnownEnSign10Device(bool enSign135)
            : base(enSign135 ? "EnSign 1.35" : "EnSign 1.0", typeof(EnSignDevice.EnSign10DeviceControl), enSign135 ? "EnSignSignPad135" : "EnSignSignPad10")
        {
        }

        public override bool IsNativeDynamicDeviceLibraryLoaded()
        {
            // Reports whether the native library behind the EnSign 10 driver singleton has loaded.
            return En10Driver.Instance.IsNativeLibraryLoaded;
        }
    }
}
