/*
 * Model codes with explicit values 1 and 2; the default 0 names no model.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.ScriptelDevice
{
	public enum ScriptelDeviceType : int
	{
		St1550 = 0x1,

		St1475 = 0x2
	}
}
