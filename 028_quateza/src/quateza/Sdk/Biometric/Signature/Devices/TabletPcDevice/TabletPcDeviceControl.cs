namespace quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice
{
    /// <summary>
    /// Device control that captures signatures from the system's pen and touch tablets.
    /// </summary>
    public class TabletPcDeviceControl : DeviceControl
    {
        /// <summary>
        /// Create an instance of TabletPcDevice DeviceControl
        /// </summary>
        /// <param name="capturesBiometricData">
        /// Indicates whether the device captures biometric data
        /// </param>
        public TabletPcDeviceControl(bool capturesBiometricData) : base(capturesBiometricData)
        {
            SetImplementation(new TabletPcDeviceImplementation(this));
        }
    }
}
