using quateza.Sdk.Biometric.Signature.Devices;

/// <summary>
/// Device control backed by a SimulatedDevice, which tells the device manager two seconds after a
/// start that the device went away or came back.
/// </summary>
public sealed class PenDeviceControl : DeviceControl
{
    public PenDeviceControl(string deviceName, bool throwOnInconsistent, bool stopLoop) : base(true)
    {
        SetImplementation(new SimulatedDevice(deviceName, throwOnInconsistent, this, stopLoop));
    }
}
