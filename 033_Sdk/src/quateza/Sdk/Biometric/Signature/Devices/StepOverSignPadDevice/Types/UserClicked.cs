/*
 * Byte codes for a dialog outcome; Nothing (0) is also the default.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types
{
	public enum UserClicked : byte
	{
		Nothing = 0,

		Ok = 1,

		Repeat = 2,

		Cancel = 3
	}
}
