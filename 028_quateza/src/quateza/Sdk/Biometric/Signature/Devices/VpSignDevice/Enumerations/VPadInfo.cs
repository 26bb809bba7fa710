// ReSharper disable InconsistentNaming
namespace quateza.Sdk.Biometric.Signature.Devices.VpSignDevice.Enumerations
{
    /// <summary>
    /// Members run from 22 to 40 with no gaps, so casting any integer in that range yields a named
    /// member.
    /// </summary>
    public enum VPadInfo
    {
        DevString = 22,
        ManufacturerName = 23,
        MaxPressure = 24,
        DigitizerResolution = 25,
        SampleRate = 26,
        DeviceRect = 27,
        InkMode = 28,
        Serial = 29,
        /// <summary>
        /// ImageResolution is 30, the same as VPadStat.NotConnected.
        /// </summary>
        ImageResolution = 30,
        DocResolution = 31,
        FirmVer = 32,
        Elevation = 33,
        PenRotation = 34,
        Azimuth = 35,
        DigXOffset = 36,
        DigYOffset = 37,
        DigLpi = 38,
        ActiveAreaX = 39,
        ActiveAreaY = 40
    }
}
