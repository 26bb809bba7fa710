namespace quateza.Sdk.Biometric.Signature.Devices.ScriptelDevice
{
    /// <summary>
    /// Device control for the Scriptel ST-1550 signature pad.
    /// </summary>
    public class ScriptelSt1550DeviceControl : ScriptelDeviceControl
    {
        public ScriptelSt1550DeviceControl(bool capturesBiometricData)
            : base(ScriptelDeviceType.St1550, capturesBiometricData)
        {
        }
    }
}
