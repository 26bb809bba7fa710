namespace quateza.Sdk.Biometric.Signature.Devices.AxiomDevice
{
    /// <summary>
    /// Axiom pad control whose SIS connection is opened and closed by explicit calls, not by the
    /// regular pad connection workflow.
    /// </summary>
    public class AxiomDeviceControl : DeviceControl, IDeviceImplementationAxiomExtension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AxiomDeviceControl"/> class which captures biometric data.
        /// </summary>
        /// <param name="capturesBiometricData">If set to <c>true</c> the control will capture biometric data.</param>
        public AxiomDeviceControl(bool capturesBiometricData) :
            base(capturesBiometricData)
        {
            // The implementation gets this control so it can queue digitizer calls on the
            // control's UI thread and locate the screen the control sits on.
            SetImplementation(new AxiomDeviceImplementation(this));
        }

        /// <summary>
        /// EXTERNAL USE ONLY. Do not use this method like the specified methods for pads in the api. This SIS/hardware related
        /// workflow has to be initialized externally.
        /// </summary>
        public void AxiomPadOpenConnection()
        {
            ((AxiomDeviceImplementation)DeviceImplementation).AxiomPadOpenConnection();
        }

        /// <summary>
        /// EXTERNAL USE ONLY. Do not use this method like the specified methods for pads in the api. This SIS/hardware related
        /// workflow has to be initialized externally.
        /// </summary>
        public void AxiomPadCloseConnection()
        {
            ((AxiomDeviceImplementation)DeviceImplementation).AxiomPadCloseConnection();
        }
    }
}
