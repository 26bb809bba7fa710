using quateza.Sdk.Biometric.Signature.Devices;

/// <summary>
/// Device control backed by a NonScreenDevice2 built from the given parameter and proxy flag.
/// </summary>
public sealed class SignatureDeviceControl3 : DeviceControl
{
    public SignatureDeviceControl3(string parameter, bool proxied) : base(true)
    {
        SetImplementation(new NonScreenDevice2(parameter, proxied, this));
    }
}
