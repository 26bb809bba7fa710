namespace quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice
{
    /// <summary>
    /// Device control for the Wacom STU-430 signature pad.
    /// </summary>
    public class WacomStu430DeviceControl : WacomSignPadDeviceControl
    {
        public WacomStu430DeviceControl(bool capturesBiometricData)
            : base(WacomSignPadDeviceType.Stu430, capturesBiometricData)
        {
        }
    }
}
