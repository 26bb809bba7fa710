/*
 * Builds a device control whose implementation is a ScreenlessDevice tied back to this control.
 */
using quateza.Sdk.Biometric.Signature.Devices;

public sealed class DeviceControlAdapter : DeviceControl
{
    public DeviceControlAdapter(string identifier, bool doesZoom) : base(true)
    {
        SetImplementation(new ScreenlessDevice(identifier, doesZoom, this));
    }
}
