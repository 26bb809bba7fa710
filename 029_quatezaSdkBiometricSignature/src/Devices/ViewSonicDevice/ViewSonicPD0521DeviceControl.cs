namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice
{
    /// <summary>
    /// Device control for the ViewSonic PD0521 signature pad.
    /// </summary>
    public class ViewSonicPD0521DeviceControl : AbstractViewSonicDeviceControl
    {
        public ViewSonicPD0521DeviceControl(bool capturesBiometricData)
            : base(ViewSonicDeviceType.PD0521, capturesBiometricData)
        {
        }
    }
}
