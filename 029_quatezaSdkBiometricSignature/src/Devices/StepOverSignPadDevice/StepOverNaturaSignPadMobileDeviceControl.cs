/*
 * Sets up the shared step-over sign pad control for the NaturaSignPadMobile device type. All
 * commands and page-button events go through the implementation installed in the constructor.
 */
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice
{
    public class StepOverNaturaSignPadMobileDeviceControl : StepOverSignPadDeviceControl
    {
        public StepOverNaturaSignPadMobileDeviceControl(bool capturesBiometricData)
            : base(capturesBiometricData)
        {
            // Installing it also relays the implementation's page-button clicks as this control's
            // own event, so it must happen before any StepOver call.
            SetStepOverImplementation(new StepOverSignPadDeviceImplementation(this, StepOverSignPadDeviceType.NaturaSignPadMobile));
        }
    }
}
