namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice
{
    /// <summary>
    /// Public entry point for EN-SIGN 11. The open and close methods forward to the implementation
    /// created here.
    /// </summary>
    public class EnSign11DeviceControl : DeviceControl, IDeviceImplementationEnSignExtension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EnSign11DeviceControl"/> class.
        /// </summary>
        /// <param name="capturesBiometricData">True if biometric data will be captured.</param>
        public EnSign11DeviceControl(bool capturesBiometricData)
            : base(capturesBiometricData)
        {
            SetImplementation(new EnSign11DeviceImplementation(this));
        }

        /// <summary>
        /// Opens the connection to the pad. If it is already open, nothing happens.
        /// </summary>
        public void EnSignPadOpenConnection()
        {
            // This cast relies on the constructor having set an EnSign11DeviceImplementation.
            var implementation = (EnSign11DeviceImplementation)DeviceImplementation;
            implementation.EnSignPadOpenConnection();
        }

        /// <summary>
        /// Closes the connection to the pad. If it is already closed, nothing happens.
        /// </summary>
        public void EnSignPadCloseConnection()
        {
            // Safe to call repeatedly; the implementation returns when the pad is already closed.
            var implementation = (EnSign11DeviceImplementation)DeviceImplementation;
            implementation.EnSignPadCloseConnection();
        }

        /// <summary>
        /// Gets a flag indicating whether a pad is opened or not.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if a connection is open; otherwise, <see langword="false"/>.
        /// </value>
        public bool EnSignPadConnectionIsOpen()
        {
            // Reports the implementation's flag, which is set only after a full successful open.
            var implementation = (EnSign11DeviceImplementation)DeviceImplementation;
            return implementation.EnSignPadConnectionIsOpen();
        }
    }
}
