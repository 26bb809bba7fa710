/*
 * Device control for Tablet PC input; installs an implementation built with itself passed twice.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice
{
    public class TabletPcDeviceControl: DeviceControl
    {
        public TabletPcDeviceControl(bool capturesBiometricData) : base(capturesBiometricData)
        {
            SetImplementation(new TabletPcDeviceImplementation(this, this));
        }
    }
}
