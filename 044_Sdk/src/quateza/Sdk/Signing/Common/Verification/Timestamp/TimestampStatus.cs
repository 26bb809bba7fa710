/*
 * Timestamp trust states. TrustedTime is the zero default, so an unset value reads as TrustedTime
 * rather than Unknown.
 */
namespace quateza.Sdk.Signing.Common.Verification.Timestamp
{
    public enum TimestampStatus
    {
        TrustedTime,
        Unknown
    }
}
