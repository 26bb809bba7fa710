using quateza.Sdk.Biometric.Signature.Devices.AxiomDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    /// A well known axiom device
    /// </summary>
    public class WellKnownAxiomDevice : AbstractWellKnownDynamicDevice
    {
        public WellKnownAxiomDevice()
            : base(WellKnownDeviceType.Other, null, null, null, "Axiom", typeof(AxiomDevice.AxiomDeviceControl), "AxiomSignPad")
        {
        }

        /// <summary>
        /// Checks if the native dynamic device library is loaded
        /// </summary>
        public override bool IsNativeDynamicDeviceLibraryLoaded()
        {
            // Reports whether the native library behind SisTablet loaded, as
            // AbstractWellKnownDynamicDevice requires.
            return SisTablet.Instance.IsNativeLibraryLoaded;
        }
    }
}
