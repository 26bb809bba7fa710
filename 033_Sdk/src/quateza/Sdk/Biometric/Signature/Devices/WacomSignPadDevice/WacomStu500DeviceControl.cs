namespace quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice
{
    /// <summary>
    /// Device control for the Wacom STU-500 signature pad.
    /// </summary>
    public class WacomStu500DeviceControl : WacomSignPadDeviceControl
    {
        public WacomStu500DeviceControl(bool capturesBiometricData)
            : base(WacomSignPadDeviceType.Stu500, capturesBiometricData)
        {
        }
    }
}
