using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice
{
    /// <summary>
    /// This class extends <see cref="DeviceControl"/> to be able to access special
    /// EnSign functionality like opening and closing the connection. publicly.
    /// </summary>
    public class EnSign11DeviceControl : DeviceControl, IDeviceImplementationEnSignExtension
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="capturesBiometricData">Whether signature captures biometric data.</param>
        public EnSign11DeviceControl( bool capturesBiometricData )
            : base( capturesBiometricData )
        {
            // The implementation is created with this control, and the extension methods below
            // cast back to that type.
            this.SetImplementation( new EnSign11DeviceImplementation( this ) );
        }

        #region IDeviceImplementationEnSignExtension Members

        /// <summary>
        /// Open Connection to device
        /// </summary>
        public void EnSignPadOpenConnection()
        {
            ( (EnSign11DeviceImplementation)this.DeviceImplementation ).EnSignPadOpenConnection();
        }

        /// <summary>
        /// Connection close to device
        /// </summary>
        public void EnSignPadCloseConnection()
        {
            ( (EnSign11DeviceImplementation)this.DeviceImplementation ).EnSignPadCloseConnection();
        }

        /// <summary>
        /// Check if device connction is open
        /// </summary>
        /// <returns>Returns True if device connection is open</returns>
        public bool EnSignPadConnectionIsOpen()
        {
            // Each call casts DeviceImplementation to the 1.1 type, so replacing the
            // implementation with another type makes these calls throw InvalidCastException.
            return ( (EnSign11DeviceImplementation)this.DeviceImplementation ).EnSignPadConnectionIsOpen();
        }
        #endregion
    }
}
