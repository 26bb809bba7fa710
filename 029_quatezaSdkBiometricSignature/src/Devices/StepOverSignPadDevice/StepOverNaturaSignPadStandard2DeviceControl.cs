/*
 * Sets up the shared step-over sign pad control for the NaturaSignPadStandard2 device type. Every
 * command then runs through the single implementation the constructor installs.
 */
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice
{
    public class StepOverNaturaSignPadStandard2DeviceControl : StepOverSignPadDeviceControl
    {
        public StepOverNaturaSignPadStandard2DeviceControl(bool capturesBiometricData)
            : base(capturesBiometricData)
        {
            // The implementation keeps a reference to this control, and its page-button clicks are
            // re-raised through this control's event.
            SetStepOverImplementation(new StepOverSignPadDeviceImplementation(this, StepOverSignPadDeviceType.NaturaSignPadStandard2));
        }
    }
}
