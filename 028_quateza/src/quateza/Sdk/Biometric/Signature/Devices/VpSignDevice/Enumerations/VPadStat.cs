// ReSharper disable InconsistentNaming
namespace quateza.Sdk.Biometric.Signature.Devices.VpSignDevice.Enumerations
{
    /// <summary>
    /// Values run from 30 to 37 with no gaps, inside the range VPadInfo also uses.
    /// </summary>
    public enum VPadStat
    {
        NotConnected = 30,
        Ads = 31,
        Busy = 32,
        GenError = 33,
        DocLoadComplete = 34,
        ImageLoadComplete = 35,
        Connected = 36,
        BioDataReady = 37
    }
}
