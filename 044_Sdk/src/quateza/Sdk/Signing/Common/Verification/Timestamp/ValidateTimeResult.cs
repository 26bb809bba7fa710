/*
 * Describes the result of validating a timestamp's time: the validated UTC time, a trust status,
 * and an error code or a notice. It also holds the time server's certificate and chain, the source
 * timestamp information and any causing exception. Each constructor decides whether the error or
 * the notice is meaningful and resets the other to None.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Signing.Common.Verification.Timestamp
{
    public class ValidateTimeResult
	{
		/// <summary>
		/// Error form: Notice is forced to None, so a result built with an error code carries no
		/// notice.
		/// </summary>
		public ValidateTimeResult(DateTime validatedTimeInUtc, TimestampStatus timeTrustStatus, TimestampErrors errorCode)
        {
            Notice = TimestampNotices.None;
            ValidatedTimeInUtc = validatedTimeInUtc;
            TimeTrustStatus = timeTrustStatus;
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Notice form: ErrorCode is forced to None, the mirror of the error constructor.
        /// </summary>
        public ValidateTimeResult(DateTime validatedTimeInUtc, TimestampStatus timeTrustStatus, TimestampNotices notice)
        {
            ErrorCode = TimestampErrors.None;
            ValidatedTimeInUtc = validatedTimeInUtc;
            TimeTrustStatus = timeTrustStatus;
            Notice = notice;
        }

        /// <summary>
        /// Both ErrorCode and Notice are None; the time is stored as passed, with no conversion to
        /// UTC.
        /// </summary>
        public ValidateTimeResult(DateTime validatedTimeInUtc, TimestampStatus timeTrustStatus)
        {
            Notice = TimestampNotices.None;
            ErrorCode = TimestampErrors.None;
            ValidatedTimeInUtc = validatedTimeInUtc;
            TimeTrustStatus = timeTrustStatus;
        }

        /// <summary>
        /// Status is Unknown and ValidatedTimeInUtc keeps the DateTime default (MinValue), so the
        /// status has to be checked before the time is used.
        /// </summary>
        public ValidateTimeResult()
        {
            TimeTrustStatus = TimestampStatus.Unknown;
            Notice = TimestampNotices.None;
            ErrorCode = TimestampErrors.None;
        }

        private List<X509Certificate2> _rootCertificateChain = new List<X509Certificate2>();
        public List<X509Certificate2> RootCertificateChain
        {
            get { return _rootCertificateChain; }
            set { _rootCertificateChain = value; }
        }

        private string _certificateProvider;
        public string CertificateProvider
        {
            get { return _certificateProvider; }
            set { _certificateProvider = value; }
        }

        /// <summary>
        /// No constructor sets this, so an error result can carry an ErrorCode while this stays
        /// null.
        /// </summary>
        private Exception _errorCause;
        public Exception ErrorCause
        {
            get { return _errorCause; }
            set { _errorCause = value; }
        }

        private TimestampErrors _errorCode;
        public TimestampErrors ErrorCode
        {
            get { return _errorCode; }
            set { _errorCode = value; }
        }

        private TimestampNotices _notice;
        public TimestampNotices Notice
        {
            get { return _notice; }
            set { _notice = value; }
        }

        private X509Certificate2 _timeServerSigningCertificate;
        public X509Certificate2 TimeServerSigningCertificate
        {
            get { return _timeServerSigningCertificate; }
            set { _timeServerSigningCertificate = value; }
        }

        private TimestampStatus _timeTrustStatus;
        public TimestampStatus TimeTrustStatus
        {
            get { return _timeTrustStatus; }
            set { _timeTrustStatus = value; }
        }

        private TimeStampInformation _timestampInformation;
        public TimeStampInformation TimestampInformation
        {
            get { return _timestampInformation; }
            set { _timestampInformation = value; }
        }

        /// <summary>
        /// A string, not a DateTime, and no constructor sets it, so it stays null until assigned.
        /// </summary>
        private string _validatedLocalTime;
        public string ValidatedLocalTime
        {
            get { return _validatedLocalTime; }
            set { _validatedLocalTime = value; }
        }

        private DateTime _validatedTimeInUtc;
        public DateTime ValidatedTimeInUtc
        {
            get { return _validatedTimeInUtc; }
            set { _validatedTimeInUtc = value; }
        }
	}
}
