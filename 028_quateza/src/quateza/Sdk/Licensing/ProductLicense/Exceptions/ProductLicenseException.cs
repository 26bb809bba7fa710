using System;

namespace quateza.Sdk.Licensing.ProductLicense.Exceptions
{
    /// <summary>
    /// An <see cref="ApplicationException"/> related to licensing.
    /// </summary>
    public class ProductLicenseException : ApplicationException
    {
        /// <summary>
        /// Defines the error codes for license related errors.
        /// </summary>
        public enum ErrorCode
        {
            /// <summary>
            /// Unspecific (general) licensing error.
            /// </summary>
            General = 0,
            /// <summary>
            /// The issued licensed is valid as since it was probably issued for another challenge.
            /// </summary>
            IssuedForAnotherChallenge = 1
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductLicenseException"/> class with the general error code.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        public ProductLicenseException(string message)
            : this(ErrorCode.General, message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductLicenseException"/> class.
        /// </summary>
        /// <param name="error">The error code of this exception.</param>
        /// <param name="message">The message of the exception.</param>
        public ProductLicenseException(ErrorCode error, string message)
            : base(message)
        {
            // The code is kept so callers can tell challenge mismatches from other licensing
            // errors without parsing the message.
            this.error = error;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductLicenseException"/>  class.
        /// </summary>
        /// <param name="error">The error code of this exception.</param>
        /// <param name="message">The message of the exception.</param>
        /// <param name="innerException">The inner exception of this exception.</param>
        public ProductLicenseException(ErrorCode error, string message, Exception innerException)
            : base(message, innerException)
        {
            this.error = error;
        }

        /// <summary>
        /// Gets the error code which specifies the kind of license exception.
        /// </summary>
        public ErrorCode Error
        {
            // Read-only; the code is fixed when the exception is created.
            get { return this.error; }
        }

        // member variables
        private readonly ErrorCode error;
    }
}
