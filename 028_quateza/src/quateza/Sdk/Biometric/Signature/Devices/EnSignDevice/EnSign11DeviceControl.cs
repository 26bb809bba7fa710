/*
 * Device control for the EnSign11 pad that installs an EnSign11DeviceImplementation bound to
 * itself. It passes the three connection calls of the EnSign extension interface straight through
 * to that implementation.
 */
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice;
using quateza.Sdk.Biometric.Signature.Types.Device;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice
{
    public class EnSign11DeviceControl: DeviceControl, IDeviceImplementationEnSignExtension
    {
        public EnSign11DeviceControl(bool capturesBiometricData) : base(capturesBiometricData)
        {
            // The casts below rely on this implementation. They throw InvalidCastException if
            // DeviceImplementation holds any other type.
            this.SetImplementation(new EnSign11DeviceImplementation(this));
        }

        public void EnSignPadOpenConnection()
        {
            ((EnSign11DeviceImplementation)this.DeviceImplementation).EnSignPadOpenConnection();
        }

        public void EnSignPadCloseConnection()
        {
            ((EnSign11DeviceImplementation)this.DeviceImplementation).EnSignPadCloseConnection();
        }

        public bool EnSignPadConnectionIsOpen()
        {
            return ((EnSign11DeviceImplementation)this.DeviceImplementation).EnSignPadConnectionIsOpen();
        }
    }
}
