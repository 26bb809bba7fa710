namespace quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice
{
    /// <summary>
    /// Device control for the Wacom STU-300 signature pad.
    /// </summary>
    public class WacomStu300DeviceControl : WacomSignPadDeviceControl
    {
        public WacomStu300DeviceControl(bool capturesBiometricData)
            : base(WacomSignPadDeviceType.Stu300, capturesBiometricData)
        {
        }
    }
}
