/*
 * Pad model codes 0 to 2; an unset value equals SigGemColor57.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.TopazDevice
{
    public enum TopazSignPadDeviceType
    {
		SigGemColor57 = 0,

        SigGem4x5SE = 1,

        SigGem1x5 = 2
    }
}
