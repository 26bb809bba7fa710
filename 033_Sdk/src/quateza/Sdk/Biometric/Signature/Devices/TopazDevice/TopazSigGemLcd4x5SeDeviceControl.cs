namespace quateza.Sdk.Biometric.Signature.Devices.TopazDevice
{
    /// <summary>
    /// Device control for the Topaz SigGem LCD 4x5 SE signature pad.
    /// </summary>
    public class TopazSigGemLcd4x5SeDeviceControl : TopazSignPadDeviceControl
    {
        public TopazSigGemLcd4x5SeDeviceControl(bool capturesBiometricData)
            : base(TopazSignPadDeviceType.SigGem4x5SE, capturesBiometricData)
        {
        }
    }
}
