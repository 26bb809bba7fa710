/*
 * Builds a device control whose behaviour comes from a Centerm implementation bound back to this
 * control.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.Centerm
{
    public class CentermA10DeviceControl : DeviceControl
    {
        public CentermA10DeviceControl(bool capturesBiometricData) : base(capturesBiometricData)
        {
            SetImplementation(new CentermDeviceImplementation(this));
        }
    }
}
