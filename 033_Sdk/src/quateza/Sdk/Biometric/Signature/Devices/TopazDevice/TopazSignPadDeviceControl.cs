/*
 * Base class for Topaz pad controls: each subclass passes its device type, and the constructor
 * attaches a TopazSignPadDeviceImplementation bound to this control.
 */
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Devices.TopazDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.TopazDevice
{
    public abstract class TopazSignPadDeviceControl : DeviceControl
    {
        protected TopazSignPadDeviceControl(TopazSignPadDeviceType deviceType, bool capturesBiometricData) : base(capturesBiometricData)
        {
            SetImplementation(new TopazSignPadDeviceImplementation(this, deviceType));
        }
    }
}
