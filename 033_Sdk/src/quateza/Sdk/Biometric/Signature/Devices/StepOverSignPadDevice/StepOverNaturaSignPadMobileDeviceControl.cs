using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice
{
    /// <summary>
    /// Provides access to a Natura Mobile signature pad that supports the step-over signature process
    /// </summary>
    public class StepOverNaturaSignPadMobileDeviceControl : StepOverSignPadDeviceControl
    {
        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="capturesBiometricData">
        /// Set this parameter to true if this instance should capture biometric data - 
        /// set it to false if it should only acquire dimensional data (e.g. for capturing a handwritten signature image).
        /// If you intend to use biometric signatures this must be set to true.
        /// </param>
        public StepOverNaturaSignPadMobileDeviceControl(bool capturesBiometricData)
            : base(capturesBiometricData)
        {
            // The type constant is the only thing that separates this class from the other Natura
            // controls, so it picks the Natura Mobile device model.
            var imp = new StepOverSignPadDeviceImplementation(this, StepOverSignPadDeviceType.STEPOVER_SIGNPAD_TYPE_NATURA_MOBILE);
            // This wires up the page button event as well. Without it, members of the base class
            // would have no step-over implementation to forward to.
            this.SetStepOverImplementation(imp);
        }
    }
}
