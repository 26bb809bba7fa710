/*
 * An application exception that pairs a plausibility error code with a message and keeps the code
 * in ErrorCode.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Exceptions
{
    public class SignaturePlausibilityException : ApplicationException
    {
        private SignaturePlausibilityErrorCodes _errorCode;

        /// <summary>
        /// The enum value is formatted by name, e.g. "Signature plausibility check failed with
        /// 'ErrorGapDetected'. " followed by the given message.
        /// </summary>
        public SignaturePlausibilityException(SignaturePlausibilityErrorCodes errorCode, string message)
            : base(string.Format("Signature plausibility check failed with '{0}'. {1}", errorCode, message))
        {
            ErrorCode = errorCode;
        }

        public SignaturePlausibilityErrorCodes ErrorCode
        {
            get => _errorCode;

            private set => _errorCode = value;
        }

        /// <summary>
        /// Nested inside the exception, so outside code refers to it as
        /// SignaturePlausibilityException.SignaturePlausibilityErrorCodes.
        /// </summary>
        public enum SignaturePlausibilityErrorCodes
        {
            ErrorTimeDescending,

            ErrorLocationOutOfBounds,

            ErrorPressureOutOfBounds,

            ErrorGapDetected,

            ErrorBulkDetected,

            ErrorTotalPacketLoss,

            ErrorStrokePacketLoss,
        }
    }
}
