/*
 * Timestamp notices that are not errors; None is the zero default.
 */
namespace quateza.Sdk.Signing.Common.Verification.Timestamp
{
    public enum TimestampNotices
    {
        None,
        TimestampCertUnknown,
        NoTimestampAvailable
    }
}
