namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native
{
    /// <summary>
    /// Device type reported by the EnSign 1.1 driver. Only the value for an unknown device is part of these sources.
    /// </summary>
    public enum ENTD_DeviceType11
    {
        UNKNOWN = 0
    }
}
