using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice
{
    /// <summary>
    /// Provides access to a Natura Standard 2 signature pad that supports the step-over signature process
    /// </summary>
    public class StepOverNaturaSignPadStandard2DeviceControl : StepOverSignPadDeviceControl
    {
        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="capturesBiometricData">
        /// Set this parameter to true if this instance should capture biometric data - 
        /// set it to false if it should only acquire dimensional data (e.g. for capturing a handwritten signature image).
        /// If you intend to use biometric signatures this must be set to true.
        /// </param>
        public StepOverNaturaSignPadStandard2DeviceControl(bool capturesBiometricData)
            : base(capturesBiometricData)
        {
            // The constructor passes the Natura Standard 2 type constant. Everything else about
            // the device is inherited from the shared base class.
            var imp = new StepOverSignPadDeviceImplementation(this, StepOverSignPadDeviceType.STEPOVER_SIGNPAD_TYPE_NATURA_STANDARD2);
            // Registering here means this instance's StepOverPageButtonClicked event receives the
            // clicks from the pad.
            this.SetStepOverImplementation(imp);
        }
    }
}
