namespace quateza.Sdk.Signing.Common.Verification.Timestamp
{
    /// <summary>
    /// Defines the reasons for a failed timestamp verification.
    /// </summary>
    public enum TimestampErrors
    {
        /// <summary>
        /// Values 2 and 3 are skipped; TimestampIntegrityFailed is fixed at 4 and the members after
        /// it count on from 5.
        /// </summary>
        None,
        TestServerTime,

        /// <summary>
        /// Timestamp seems to be broken and timestamp does not match signed data.
        /// </summary>
        TimestampIntegrityFailed = 4,

        /// <summary>
        /// Equals 5, as it follows the explicit 4.
        /// </summary>
        TimeInconsistency,

        /// <summary>
        /// Timestamp was not successful.
        /// </summary>
        TimeStampStatusInvalid,

        /// <summary>
        /// Refers to a failed binding between the timestamp and the document.
        /// </summary>
        DocumentBindingFailed,
        TimestampCertInvalid,
        TimestampTSMC_TACMissing,
        TimestampTSMC_TACCertificateInvalid,
        TimestampTSMC_TACTimeInvalidToTSTime,
        TimestampTSMC_TACCertificateExprired,
    }

    /// <summary>
    /// Defines the reasons that can be shown to the user.
    /// Note: Timestamp gets only validated if it exists.
    /// It does not guarantee that a timestamp can exist and it's <code>NoTimestampAvailable</code> if it doesn't exist.
    /// </summary>
    public enum TimestampNotices
    {
        /// <summary>
        /// Notices only inform the user and are not failures; NoTimestampAvailable marks a
        /// signature without a timestamp.
        /// </summary>
        None,
        TimestampCertUnknown,
        NoTimestampAvailable,
    }

    /// <summary>
    /// Defines the different verification status that are used in the timestamp verification (<code>TimestampNotices</code>) and the signing certificate verification (<code>SigningCertificateErrors</code>).
    /// If used in the timestamp, the naming is not sufficient: <code>Unknown</code> means that it was not possible to get a valid timestamp.
    /// </summary>
    public enum TimestampStatus
    {
        /// <summary>
        /// <code>TrustedTime</code> is used in routines that build the signature verification (<code>TimestampVerification.cs</code> and <code>LocalSignatureVerification.cs</code>) and the verificaton during signing.
        /// It reflects in all cases the time that has been verified and can be safely passed into the SignedResponse.
        /// Although the naming may irritate, it does not mean, that this time is definitly correct!
        /// </summary>
        TrustedTime,

        /// <summary>
        /// <code>Unknown</code> is used in the timestamp verification (<code>TimestampNotices</code>) and the signing certificate verification (<code>SigningCertificateErrors</code>) to indicate that verification was impossible (and the timestamp).
        /// </summary>
        Unknown,
    }
}
