namespace quateza.Sdk.Biometric.Signature.Devices.TopazDevice
{
    /// <summary>
    /// Device control for the Topaz SigGem Color 5.7 signature pad.
    /// </summary>
    public class TopazSigGemColor57DeviceControl : TopazSignPadDeviceControl
    {
        public TopazSigGemColor57DeviceControl(bool capturesBiometricData)
            : base(TopazSignPadDeviceType.SigGemColor57, capturesBiometricData)
        {
        }
    }
}
