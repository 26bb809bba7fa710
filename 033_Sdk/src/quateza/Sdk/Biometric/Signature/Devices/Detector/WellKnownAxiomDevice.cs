/*
 * Answers the native-library check for the Axiom device by asking the SisTablet singleton whether
 * its library is loaded.
 */
using quateza.Sdk.Biometric.Signature.Devices.AxiomDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    public class WellKnownAxiomDevice : AbstractWellKnownDynamicDevice
    {
        public override bool IsNativeDynamicDeviceLibraryLoaded()
        {
            return SisTablet.Instance.IsNativeLibraryLoaded;
        }
    }
}
