/*
 * Allows detection only when the base check passes and the device's native library reports as
 * loaded.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
public abstract class AbstractWellKnownDynamicDevice : WellKnownDevice
  {
    public abstract bool IsNativeDynamicDeviceLibraryLoaded();

    public override bool IsAllowedToBeDetected()
    {
      return base.IsAllowedToBeDetected() && this.IsNativeDynamicDeviceLibraryLoaded();
    }
  }
}
