/*
 * Attributes are numbered 7 down to 0, and RFU takes the lowest value.
 */
namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common
{
    public enum IsoIec19794ChannelAttribute
    {
        ScalingValue = 7,
        Minimum = 6,
        Maximum = 5,
        Mean = 4,
        StdDev = 3,
        Const = 2,
        LinearComponentRemoved = 1,
        RFU = 0
    }
}
