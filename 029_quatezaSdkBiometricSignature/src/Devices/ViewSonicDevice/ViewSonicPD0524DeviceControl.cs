namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice
{
    /// <summary>
    /// Device control for the ViewSonic PD0524 signature pad.
    /// </summary>
    public class ViewSonicPD0524DeviceControl : AbstractViewSonicDeviceControl
    {
        public ViewSonicPD0524DeviceControl(bool capturesBiometricData)
            : base(ViewSonicDeviceType.PD0524, capturesBiometricData)
        {
        }
    }
}
