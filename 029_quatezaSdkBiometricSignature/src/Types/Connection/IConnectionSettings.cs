namespace quateza.Sdk.Biometric.Signature.Types.Connection
{
    /// <summary>
    /// Marker for the settings a device is reached with (HID path, serial port or network address).
    /// </summary>
    public interface IConnectionSettings
    {
    }
}
