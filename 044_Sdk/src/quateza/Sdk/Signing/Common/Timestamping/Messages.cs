namespace quateza.Sdk.Signing.Common.Timestamping
{
    /// <summary>
    /// Texts of the timestamp requester and validator. Their resource is not in the repository: each
    /// text is its name.
    /// </summary>
    internal static class Messages
    {
        internal static string CouldNotFindTimeStampSigningCertInResponse => nameof(CouldNotFindTimeStampSigningCertInResponse);
        internal static string NoVerificationInfoFoundInTimestampToken => nameof(NoVerificationInfoFoundInTimestampToken);
        internal static string TimePointRequestGeneric => nameof(TimePointRequestGeneric);
        internal static string TimePointServerErrorPrefix => nameof(TimePointServerErrorPrefix);
        internal static string TimePointServerUnavailable => nameof(TimePointServerUnavailable);
        internal static string TimestampIsNonce => nameof(TimestampIsNonce);
        internal static string TimestampResponseFailed => nameof(TimestampResponseFailed);
        internal static string TimestampResponseFailedDetail => nameof(TimestampResponseFailedDetail);
        internal static string TimestampValidationFailed => nameof(TimestampValidationFailed);
    }
}
