using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Signing.Common.Verification.Timestamp
{
    /// <summary>
    /// Container class for the validation of timestamps
    /// </summary>
    public class ValidateTimeResult
    {
        private string _certificateProvider;
        private Exception _errorCause;
        private TimestampErrors _errorCode;
        private TimestampNotices _notice;
        private List<X509Certificate2> _rootCertChain = new List<X509Certificate2>();
        private X509Certificate2 _timeServerSigningCertificate;
        private TimestampStatus _timeTrustStatus;
        private TimeStampInformation _timestampInformation;
        /// <summary>
        /// Only a display string; comparisons should use ValidatedTimeInUtc, which does not depend
        /// on the machine's time zone.
        /// </summary>
        private string _validatedLocalTime;
        /// <summary>
        /// DateTime's default applies when the parameterless constructor is used and nothing is
        /// set.
        /// </summary>
        private DateTime _validatedTimeInUtc;

        /// <summary>
        /// Use when validation failed: the notice is cleared so an error and a notice never come
        /// from the same constructor.
        /// </summary>
        public ValidateTimeResult(DateTime validatedTimeInUtc, TimestampStatus timeTrustStatus,
            TimestampErrors errorCode)
        {
            Notice = TimestampNotices.None;
            ValidatedTimeInUtc = validatedTimeInUtc;
            TimeTrustStatus = timeTrustStatus;
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Use when validation succeeded with a remark: the error code is forced to None.
        /// </summary>
        public ValidateTimeResult(DateTime validatedTimeInUtc, TimestampStatus timeTrustStatus,
            TimestampNotices notice)
        {
            ErrorCode = TimestampErrors.None;
            ValidatedTimeInUtc = validatedTimeInUtc;
            TimeTrustStatus = timeTrustStatus;
            Notice = notice;
        }

        /// <summary>
        /// Use for a plain outcome with neither an error nor a notice.
        /// </summary>
        public ValidateTimeResult(DateTime validatedTimeInUtc, TimestampStatus timeTrustStatus)
        {
            Notice = TimestampNotices.None;
            ErrorCode = TimestampErrors.None;
            ValidatedTimeInUtc = validatedTimeInUtc;
            TimeTrustStatus = timeTrustStatus;
        }

        /// <summary>
        /// Until a status is set, the result reads as Unknown rather than as trusted or untrusted.
        /// </summary>
        public ValidateTimeResult()
        {
            TimeTrustStatus = TimestampStatus.Unknown;
            Notice = TimestampNotices.None;
            ErrorCode = TimestampErrors.None;
        }

        /// <summary>
        /// Returns or sets the List of RootCertificates containted in the validation result
        /// </summary>
        public List<X509Certificate2> RootCertificateChain
        {
            get { return _rootCertChain; }
            set { _rootCertChain = value; }
        }

        /// <summary>
        /// Returns or sets the CertProvider
        /// </summary>
        public string CertificateProvider
        {
            get { return _certificateProvider; }
            set { _certificateProvider = value; }
        }

        /// <summary>
        /// Returns or sets the cause of an error
        /// </summary>
        public Exception ErrorCause
        {
            get { return _errorCause; }
            set { _errorCause = value; }
        }

        /// <summary>
        /// Returns or sets the error code
        /// </summary>
        public TimestampErrors ErrorCode
        {
            get { return _errorCode; }
            set { _errorCode = value; }
        }

        /// <summary>
        /// Returns or sets notices about the timestamp
        /// </summary>
        public TimestampNotices Notice
        {
            get { return _notice; }
            set { _notice = value; }
        }

        /// <summary>
        /// Gets or sets the signing certificate which was used to sign the timestamp
        /// </summary>
        public X509Certificate2 TimeServerSigningCertificate
        {
            get { return _timeServerSigningCertificate; }
            set { _timeServerSigningCertificate = value; }
        }

        /// <summary>
        /// Returns or sets the TimeTrustStatus
        /// </summary>
        public TimestampStatus TimeTrustStatus
        {
            get { return _timeTrustStatus; }
            set { _timeTrustStatus = value; }
        }

        /// <summary>
        /// Returns or sets information about the state of a specific TimeStamp
        /// </summary>
        public TimeStampInformation TimestampInformation
        {
            get { return _timestampInformation; }
            set { _timestampInformation = value; }
        }

        /// <summary>
        /// Returns or sets the ValidatedLocalTime - this is representing the timestamp in the local timezone of the system
        /// </summary>
        public string ValidatedLocalTime
        {
            get { return _validatedLocalTime; }
            set { _validatedLocalTime = value; }
        }

        /// <summary>
        /// Returns or sets the validated time in UTC
        /// </summary>
        public DateTime ValidatedTimeInUtc
        {
            get { return _validatedTimeInUtc; }
            set { _validatedTimeInUtc = value; }
        }
    }
}
