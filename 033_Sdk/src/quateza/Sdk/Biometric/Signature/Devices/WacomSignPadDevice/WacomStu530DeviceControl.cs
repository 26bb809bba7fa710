namespace quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice
{
    /// <summary>
    /// Device control for the Wacom STU-530 signature pad.
    /// </summary>
    public class WacomStu530DeviceControl : WacomSignPadDeviceControl
    {
        public WacomStu530DeviceControl(bool capturesBiometricData)
            : base(WacomSignPadDeviceType.Stu530, capturesBiometricData)
        {
        }
    }
}
