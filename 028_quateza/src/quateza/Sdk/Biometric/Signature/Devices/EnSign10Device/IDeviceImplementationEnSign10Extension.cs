namespace quateza.Sdk.Biometric.Signature.Devices.EnSign10Device {
    /// <summary>
    /// Contract for opening and closing the pad connection explicitly.
    /// </summary>
    public interface IDeviceImplementationEnSign10Extension {
        /// <summary>Opens the connection to the signature tablet.</summary>
        void EnSign10PadOpenConnection();

        /// <summary>Closes the connection to the signature tablet.</summary>
        void EnSign10PadCloseConnection();
    }
}
