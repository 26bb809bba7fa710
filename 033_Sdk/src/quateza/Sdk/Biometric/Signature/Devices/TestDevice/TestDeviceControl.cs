/*
 * Device control whose implementation is a TestDeviceImplementation bound to this control, with
 * biometric capture set by the constructor flag.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.TestDevice
{
    public class TestDeviceControl : DeviceControl
    {
        public TestDeviceControl(bool capturesBiometricData)
            : base(capturesBiometricData)
        {
           SetImplementation(new TestDeviceImplementation(this));
        }
    }
}
