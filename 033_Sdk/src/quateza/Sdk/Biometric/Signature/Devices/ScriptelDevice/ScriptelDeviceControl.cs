namespace quateza.Sdk.Biometric.Signature.Devices.ScriptelDevice
{
    /// <summary>
    /// Base of the Scriptel pad controls; each one passes its device type to the shared implementation.
    /// </summary>
    public abstract class ScriptelDeviceControl : DeviceControl, IDeviceImplementationScriptelExtension
    {
        protected ScriptelDeviceControl(ScriptelDeviceType deviceType, bool capturesBiometricData)
            : base(capturesBiometricData)
        {
            SetImplementation(new ScriptelDeviceImplementation(this, deviceType));
        }

        public void ScriptelPadOpenConnection()
        {
            ((ScriptelDeviceImplementation)DeviceImplementation).ScriptelPadOpenConnection();
        }

        public void ScriptelPadCloseConnection()
        {
            ((ScriptelDeviceImplementation)DeviceImplementation).ScriptelPadCloseConnection();
        }
    }
}
