// ReSharper disable InconsistentNaming
namespace quateza.Sdk.Biometric.Signature.Devices.VpSignDevice.Enumerations
{
    /// <summary>
    /// Values are fixed at 50 to 53, so renumbering changes which button any integer cast selects.
    /// </summary>
    public enum VPadButton
    {
        PgUp = 50,
        PgDown = 51,
        Accept = 52,
        Cancel = 53
    }
}
