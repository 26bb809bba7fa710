using quateza.Sdk.Biometric.Signature.Devices;

/// <summary>
/// Device control backed by a NonScreenDevice2 built from the given device name and throwOnInconsistent flag.
/// </summary>
public sealed class SignatureDeviceControl3 : DeviceControl
{
    public SignatureDeviceControl3(string deviceName, bool throwOnInconsistent) : base(true)
    {
        SetImplementation(new NonScreenDevice2(deviceName, throwOnInconsistent, this));
    }
}
