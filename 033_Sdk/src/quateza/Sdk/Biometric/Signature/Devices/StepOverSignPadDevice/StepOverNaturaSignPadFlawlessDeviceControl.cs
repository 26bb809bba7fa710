using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice
{
    /// <summary>
    /// Provides access to a Natura Flawless signature pad that supports the step-over signature process
    /// </summary>
    public class StepOverNaturaSignPadFlawlessDeviceControl : StepOverSignPadDeviceControl
    {
        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="capturesBiometricData">
        /// Set this parameter to true if this instance should capture biometric data - 
        /// set it to false if it should only acquire dimensional data (e.g. for capturing a handwritten signature image).
        /// If you intend to use biometric signatures this must be set to true.
        /// </param>
        public StepOverNaturaSignPadFlawlessDeviceControl(bool capturesBiometricData)
            : base(capturesBiometricData)
        {
            // The implementation is built with this instance as its owner and a fixed device type,
            // so this class always drives a Natura Flawless pad. The base constructor has already
            // run, so the capture setting is known before the implementation exists.
            var implementation = new StepOverSignPadDeviceImplementation(this, StepOverSignPadDeviceType.NaturaSignPadFlawless);
            // This must run in the constructor, because every step-over member of the base class
            // casts the implementation set here.
            this.SetStepOverImplementation(implementation);
        }
    }
}
