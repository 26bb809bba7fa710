/*
 * Hooks the tablet implementation into the general device control, passing along whether it
 * captures biometric data.
 */
using quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice;

namespace quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice
{
  public class TabletPcDeviceControl : DeviceControl
  {
    public TabletPcDeviceControl(bool capturesBiometricData) : base(capturesBiometricData)
    {
      this.SetImplementation(new TabletPcDeviceImplementation(this));
    }
  }
}
