namespace quateza.Sdk.Biometric.Signature.Devices.MouseDevice
{
    public class MouseDeviceControl : DeviceControl
    {
        public MouseDeviceControl( bool capturesBiometricData )
            : base( capturesBiometricData )
        {
            // The implementation receives this control, so the control must be fully constructed
            // by the base constructor before this call.
            SetImplementation( new MouseDeviceImplementation( this, this ) );
        }
    }
}
