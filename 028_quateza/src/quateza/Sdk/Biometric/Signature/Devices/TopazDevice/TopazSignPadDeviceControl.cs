/*
 * Base device control for Topaz sign pads. Each subclass passes its device type, and a
 * TopazSignPadDeviceImplementation for that type is created and registered.
 */
using quateza.Sdk.Biometric.Signature.Types;

namespace quateza.Sdk.Biometric.Signature.Devices.TopazDevice
{
	public abstract class TopazSignPadDeviceControl : DeviceControl
	{
		protected TopazSignPadDeviceControl(TopazSignPadDeviceType deviceType, bool capturesBiometricData) : base(capturesBiometricData)
		{
			var deviceImplementation = new TopazSignPadDeviceImplementation(this, deviceType);
			base.SetImplementation(deviceImplementation);
		}
	}
}
