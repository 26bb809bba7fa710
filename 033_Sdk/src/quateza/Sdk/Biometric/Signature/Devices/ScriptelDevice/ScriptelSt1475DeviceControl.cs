namespace quateza.Sdk.Biometric.Signature.Devices.ScriptelDevice
{
    /// <summary>
    /// Device control for the Scriptel ST-1475 signature pad.
    /// </summary>
    public class ScriptelSt1475DeviceControl : ScriptelDeviceControl
    {
        public ScriptelSt1475DeviceControl(bool capturesBiometricData)
            : base(ScriptelDeviceType.St1475, capturesBiometricData)
        {
        }
    }
}
