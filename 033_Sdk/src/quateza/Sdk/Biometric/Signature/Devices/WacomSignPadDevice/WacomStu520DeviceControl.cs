namespace quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice
{
    /// <summary>
    /// Device control for the Wacom STU-520 signature pad.
    /// </summary>
    public class WacomStu520DeviceControl : WacomSignPadDeviceControl
    {
        public WacomStu520DeviceControl(bool capturesBiometricData)
            : base(WacomSignPadDeviceType.Stu520, capturesBiometricData)
        {
        }
    }
}
