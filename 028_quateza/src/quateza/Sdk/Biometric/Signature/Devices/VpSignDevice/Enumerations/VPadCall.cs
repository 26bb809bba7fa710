// ReSharper disable InconsistentNaming
namespace quateza.Sdk.Biometric.Signature.Devices.VpSignDevice.Enumerations
{
    public enum VPadCall
    {
        /// <summary>
        /// Status is 40, the same number as VPadInfo.ActiveAreaY, so an integer alone cannot tell
        /// the two apart.
        /// </summary>
        Status = 40,
        PenLoc = 41,
        SignEnd = 42,
        SignRetry = 43,
        ButStat = 44
    }
}
