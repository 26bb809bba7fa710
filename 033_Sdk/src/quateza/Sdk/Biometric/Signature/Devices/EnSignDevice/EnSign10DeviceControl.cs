/*
 * Gives the EnSign 10 pad a device control whose pad connection methods forward to the
 * EnSign10DeviceImplementation it creates in its constructor.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice
{
    public class EnSign10DeviceControl : DeviceControl, IDeviceImplementationEnSignExtension
    {
        public EnSign10DeviceControl(bool capturesBiometricData) : base(capturesBiometricData)
        {
            SetImplementation(new EnSign10DeviceImplementation(this));
        }

        /// <summary>
        /// Each method casts DeviceImplementation to that type, so it relies on the implementation
        /// set in the constructor.
        /// </summary>
        public void EnSignPadOpenConnection()
        {
            ((EnSign10DeviceImplementation)this.DeviceImplementation).EnSignPadOpenConnection();
        }
        public void EnSignPadCloseConnection()
        {
            ((EnSign10DeviceImplementation)this.DeviceImplementation).EnSignPadCloseConnection();
        }
        public bool EnSignPadConnectionIsOpen()
        {
            return ((EnSign10DeviceImplementation)this.DeviceImplementation).EnSignPadConnectionIsOpen();
        }
    }
}
