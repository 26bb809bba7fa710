/*
 * Byte codes; every button except None sits in the range 200 to 206.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types
{
	public enum StepOverButtons : byte
	{
		None = 0,

		ZoomIn = 200,

		ZoomOut = 201,

		NextPage = 202,

		PreviousPage = 203,

		StartSigning = 204,

		Rotate = 205,
		Clear = 206,
	}
}
