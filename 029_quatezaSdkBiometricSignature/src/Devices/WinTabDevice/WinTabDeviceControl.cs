/*
 * Wraps a WinTabDeviceImplementation in a DeviceControl: each constructor passes the
 * biometric-capture flag to the base class and installs an implementation built from this control
 * plus either no well-known device, a given well-known device, or a screen flag and friendly name.
 * Both KeepWintabContextTopMost overloads forward to that implementation.
 */
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.Detector;

namespace quateza.Sdk.Biometric.Signature.Devices.WinTabDevice
{
    public class WinTabDeviceControl : DeviceControl
    {
        public WinTabDeviceControl(bool capturesBiometricData)
            : base(capturesBiometricData)
        {
            // Null stands for "no well-known device" here.
            SetImplementation(new WinTabDeviceImplementation(
                this,
                null));
        }

        public WinTabDeviceControl(WellKnownDevice wellKnownDevice, bool capturesBiometricData)
            : base(capturesBiometricData)
        {
            SetImplementation(new WinTabDeviceImplementation(
                this,
                wellKnownDevice));
        }

        public WinTabDeviceControl(bool isScreen, bool capturesBiometricData, string friendlyName)
            : base(capturesBiometricData)
        {
            SetImplementation(new WinTabDeviceImplementation(
                this,
                isScreen,
                friendlyName));
        }

        public void KeepWintabContextTopMost(Message msg)
        {
            // If the implementation is not a WinTabDeviceImplementation, the cast yields null and
            // the call below does nothing.
            var winpadImplementation = DeviceImplementation as WinTabDeviceImplementation;
            winpadImplementation?.KeepWintabContextTopMost(msg);
        }

        public void KeepWintabContextTopMost()
        {
            var winpadImplementation = DeviceImplementation as WinTabDeviceImplementation;
            winpadImplementation?.KeepWintabContextTopMost();
        }
    }
}
