/*
 * Device control that creates its own EnSign10DeviceImplementation and forwards the three EnSign
 * connection calls to it.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice
{
    public class EnSign10DeviceControl : DeviceControl, IDeviceImplementationEnSignExtension
    {
        public EnSign10DeviceControl(bool capturesBiometricData)
            : base(capturesBiometricData)
        {
            // The forwarding methods cast DeviceImplementation to EnSign10DeviceImplementation, so
            // they depend on this implementation staying set; any other type makes the cast throw
            // InvalidCastException.
            this.SetImplementation(new EnSign10DeviceImplementation(this));
        }

        public void EnSignPadOpenConnection()
        {
            ((EnSign10DeviceImplementation)(object)this.DeviceImplementation).EnSignPadOpenConnection();
        }

        public void EnSignPadCloseConnection()
        {
            ((EnSign10DeviceImplementation)(object)this.DeviceImplementation).EnSignPadCloseConnection();
        }

        public bool EnSignPadConnectionIsOpen()
        {
            return ((EnSign10DeviceImplementation)(object)this.DeviceImplementation).EnSignPadConnectionIsOpen();
        }
    }
}
