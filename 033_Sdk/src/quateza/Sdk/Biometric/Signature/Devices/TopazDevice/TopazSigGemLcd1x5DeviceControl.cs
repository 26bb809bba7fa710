namespace quateza.Sdk.Biometric.Signature.Devices.TopazDevice
{
    /// <summary>
    /// Device control for the Topaz SigGem LCD 1x5 signature pad.
    /// </summary>
    public class TopazSigGemLcd1x5DeviceControl : TopazSignPadDeviceControl
    {
        public TopazSigGemLcd1x5DeviceControl(bool capturesBiometricData)
            : base(TopazSignPadDeviceType.SigGem1x5, capturesBiometricData)
        {
        }
    }
}
