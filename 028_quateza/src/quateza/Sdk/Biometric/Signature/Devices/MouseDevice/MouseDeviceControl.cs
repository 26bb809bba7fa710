namespace quateza.Sdk.Biometric.Signature.Devices.MouseDevice
{
  /// <summary>
  /// Mouse input does not use native drivers; it can immediatly be used after constructing and setting the implementation.
  /// 
  /// See <see cref="DeviceControl"/> for more information and options.
  /// </summary>
  public class MouseDeviceControl : DeviceControl
  {
    /// <param name="capturesBiometricData">Whether the "device" (in this case mouse input) shall gather information such as timestamps and pressure.</param>
    public MouseDeviceControl(bool capturesBiometricData): base(capturesBiometricData)
    {
      // The implementation is attached in the constructor, so the control can be used with no
      // separate driver-loading step.
      base.SetImplementation(new MouseDeviceImplementation(this, this));
    }
  }
}
