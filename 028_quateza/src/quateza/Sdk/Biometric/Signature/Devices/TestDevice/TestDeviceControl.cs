/*
 * Device control that creates a TestDeviceImplementation for itself and registers it through
 * SetImplementation.
 */
using quateza.Sdk.Biometric.Signature.Types;

namespace quateza.Sdk.Biometric.Signature.Devices.TestDevice
{
	public class TestDeviceControl : DeviceControl
	{
		public TestDeviceControl(bool capturesBiometricData) : base(capturesBiometricData)
		{
			var implementation = new TestDeviceImplementation(this);
			base.SetImplementation(implementation);
		}
	}
}
