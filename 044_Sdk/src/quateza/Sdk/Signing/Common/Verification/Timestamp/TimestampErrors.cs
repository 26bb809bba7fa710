/*
 * Timestamp verification error codes. None is 0 and TestServerTime is 1. Numbering then jumps, so
 * TimestampIntegrityFailed is 4 and the later members count up to 12.
 */
namespace quateza.Sdk.Signing.Common.Verification.Timestamp
{
    public enum TimestampErrors
    {
        None,
        TestServerTime,
        TimestampIntegrityFailed = 4,
        TimeInconsistency,
        TimeStampStatusInvalid,
        DocumentBindingFailed,
        TimestampCertInvalid,
        TimestampTSMC_TACMissing,
        TimestampTSMC_TACCertificateInvalid,
        TimestampTSMC_TACTimeInvalidToTSTime,
        TimestampTSMC_TACCertificateExprired
    }
}
