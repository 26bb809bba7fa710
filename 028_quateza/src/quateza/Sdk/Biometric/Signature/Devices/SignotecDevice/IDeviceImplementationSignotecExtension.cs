namespace quateza.Sdk.Biometric.Signature.Devices.SignotecDevice
{
    /* NOTE: Disconnecting and connecting device while program is running should now(!) be possible */
    /* with every Signotec device. You should notice the device coming and going with the extension method below.
     * Anyways, we recommend not disconnecting the device in the middle of a signing process for userexperience
     * purposes.
     */

    public interface IDeviceImplementationSignotecExtension
    {
        /// <summary>
        /// Opens a connection to PadOpenDevice.
        /// USAGE: This function is only relevant in context with PadOpen use and should not be used in conjunction with ISignOasis or else. 
        /// Throws exception if connection type is not signotec.
        /// </summary>
        void SignotecPadOpenConnection();

        /// <summary>
        /// Closes the connection to PadOpenDevice.
        /// USAGE: This function is only relevant in context with PadOpen use and should not be used in conjunction with ISignOasis or else. 
        /// </summary>
        void SignotecPadCloseConnection();

        /// <summary>
        /// Check to see if the connection to PadOpenDevice is open.
        /// USAGE: This function is only relevant in context with PadOpen use and should not be used in conjunction with ISignOasis or else. 
        /// </summary>
        /// <returns></returns>
        bool SignotecPadConnectionIsOpen();
    }
}
