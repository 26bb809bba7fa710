/*
 * Mouse device control: passes capturesBiometricData to the base class and installs a
 * MouseDeviceImplementation that receives this control twice.
 */
using quateza.Sdk.Biometric.Signature.Devices.MouseDevice;

namespace quateza.Sdk.Biometric.Signature.Devices.MouseDevice
{
    public class MouseDeviceControl : DeviceControl
    {
        public MouseDeviceControl(bool capturesBiometricData)
            : base(capturesBiometricData)
        {
            this.SetImplementation(new MouseDeviceImplementation(this, this));
        }

    }
}
