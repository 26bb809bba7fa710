/*
 * Pad model codes stored as short and numbered 1 to 6. The default value 0 names no model.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types
{
	public enum StepOverSignPadDeviceType : short
	{
		NaturaSignPadColour = 1,

		NaturaSignPadMobile = 2,

		NaturaSignPadComfort = 3,

		NaturaSignPadStandard2 = 4,

		NaturaSignPadFlawless = 5,

		DuraSignPadBrilliance = 6
	}
}
