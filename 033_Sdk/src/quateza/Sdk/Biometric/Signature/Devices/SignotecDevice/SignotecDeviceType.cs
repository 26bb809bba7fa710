/*
 * Model codes 0x1, 0xB and 0x15 are explicit; the default 0 names no model.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.SignotecDevice
{
	public enum SignotecDeviceType : int
	{
		Sigma         = 0x1,
		Omega         = 0xb,
		DeltaSignPad  = 0x15
	}
}
