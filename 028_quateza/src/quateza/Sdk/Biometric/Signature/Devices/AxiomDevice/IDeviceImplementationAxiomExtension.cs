using System;

namespace quateza.Sdk.Biometric.Signature.Devices.AxiomDevice
{
    /// <summary>
    /// Open and close are separate calls, so callers must close what they opened.
    /// </summary>
    public interface IDeviceImplementationAxiomExtension
    {
        /// <summary>
        /// Opens a connection to PadOpenDevice. Throws exception if Connection Type is not Axiom.
        /// </summary>
        void AxiomPadOpenConnection();

        /// <summary>
        /// Closes the connection to PadOpenDevice.
        /// </summary>
        void AxiomPadCloseConnection();
    }
}
