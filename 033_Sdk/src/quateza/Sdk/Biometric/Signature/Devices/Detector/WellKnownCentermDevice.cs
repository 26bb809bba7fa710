/*
 * Answers the native-library check for the Centerm device by asking the CentermA10Driver singleton
 * whether its library is loaded.
 */
using quateza.Sdk.Biometric.Signature.Devices.Centerm.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{

    public class WellKnownCentermDevice : AbstractWellKnownDynamicDevice
    {
        public override bool IsNativeDynamicDeviceLibraryLoaded()
        {
            return CentermA10Driver.Instance.IsNativeLibraryLoaded;
        }
    }
}
