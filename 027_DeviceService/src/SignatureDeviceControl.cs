/*
 * Builds a DeviceControl whose implementation is a NonScreenDevice created from the given name and
 * flag and this control.
 */
using quateza.Sdk.Biometric.Signature.Devices;


public sealed class SignatureDeviceControl : DeviceControl
{
	public SignatureDeviceControl(string deviceName, bool throwOnInconsistent) : base(true)
	{
		base.SetImplementation(new NonScreenDevice(deviceName, throwOnInconsistent, this));
	}
}
