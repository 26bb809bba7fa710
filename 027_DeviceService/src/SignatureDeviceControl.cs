using quateza.Sdk.Biometric.Signature.Devices;


public sealed class SignatureDeviceControl : DeviceControl
{
	public SignatureDeviceControl(string documentId, bool isInputDisabled) : base(true)
	{
		// The NonScreenDevice receives this control as its owner.
		base.SetImplementation(new NonScreenDevice(documentId, isInputDisabled, this));
	}
}
