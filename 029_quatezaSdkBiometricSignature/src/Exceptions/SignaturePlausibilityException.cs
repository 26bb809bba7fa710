using System;

namespace quateza.Sdk.Biometric.Signature.Exceptions
{
    /// <summary>
    ///   The Exception that is thrown when a plausibility check of a signature fails.
    ///   The error code can be accessed to determine which case of plausibility checks failed.
    /// </summary>
    public class SignaturePlausibilityException : ApplicationException
    {
        /// <summary>
        ///   Translation for possible plausibility failure cases.
        /// </summary>
        public enum SignaturePlausibilityErrorCodes
        {
            /// <summary>
            ///   Timestamps in the signal points are in descending order - this is not allowed.
            /// </summary>
            ErrorTimeDescending,

            /// <summary>
            ///   At least one sample point is outside of the tablet bounds.
            /// </summary>
            ErrorLocationOutOfBounds,

            /// <summary>
            ///   At least one pressure value does not fall inside the valid resulting pressure range.
            /// </summary>
            ErrorPressureOutOfBounds,

            /// <summary>
            ///   The time span between two consecutive signal points was too high - signal is potentially corrupt, 
            ///   as real writing should not allow such a large time span.
            /// </summary>
            ErrorGapDetected,

            /// <summary>
            ///   Unrealistic accelleration of the writing point detected - could be a result of corrupt data.
            /// </summary>
            ErrorBulkDetected,

            /// <summary>
            ///   Too much packet loss - data could not be reconstructed as intended.
            /// </summary>
            ErrorTotalPacketLoss,

            /// <summary>
            ///   At least one sample point was not logged due to packet loss in the corresponding stroke.
            /// </summary>
            ErrorStrokePacketLoss
        }

        /// <summary>
        /// Set once in the constructor. Callers should branch on this code rather than on the
        /// message text.
        /// </summary>
        private SignaturePlausibilityErrorCodes _errorCode;

        /// <summary>
        ///   Initializes a new instance of the <see cref="SignaturePlausibilityException" /> class.
        /// </summary>
        /// <param name="errorCode">The error code that specifies which plausibility check failed.</param>
        /// <param name="message">A message describing the detected error.</param>
        public SignaturePlausibilityException(SignaturePlausibilityErrorCodes errorCode, string message)
            : base(string.Format("{0}: {1}", errorCode, message))
        {
            ErrorCode = errorCode;
        }

        /// <summary>
        ///   Gets the error code that identifies the plausibility check that failed.
        /// </summary>
        /// <value>The error code that specifies which plausibility check failed.</value>
        public SignaturePlausibilityErrorCodes ErrorCode
        {
            get { return _errorCode; }
            private set { _errorCode = value; }
        }
    }
}
