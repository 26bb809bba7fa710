namespace quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice
{
    /// <summary>
    /// Device control for the Wacom STU-540 signature pad.
    /// </summary>
    public class WacomStu540DeviceControl : WacomSignPadDeviceControl
    {
        public WacomStu540DeviceControl(bool capturesBiometricData)
            : base(WacomSignPadDeviceType.Stu540, capturesBiometricData)
        {
        }
    }
}
