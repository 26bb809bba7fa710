/*
 * Device control for the EnSign 10 pad. It installs an EnSign10DeviceImplementation bound to
 * itself and forwards open, close and connection-status calls to it by casting
 * DeviceImplementation.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice
{
	/// <exclude/>
	public class EnSign10DeviceControl : DeviceControl, IDeviceImplementationEnSignExtension
	{
		public EnSign10DeviceControl(bool capturesBiometricData)
			: base(capturesBiometricData)
		{
			// The casts in the methods below depend on this implementation being the one set here.
			SetImplementation(new EnSign10DeviceImplementation(this));
		}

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
