using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Biometric.Signature.Exceptions
{
    /// <summary>
    /// Conveys information about a failed decryption attempt for a given signature.
    /// This includes not-found certificates/keys, as well as general exceptions that occured during the attempt.
    /// </summary>
    public class StepOverSignatureDecryptionException : ApplicationException
    {

        private List<KeyValuePair<X509Certificate2, Exception>> _errors;
        /// <summary>
        /// Initializes a new instance of the <see cref="StepOverSignatureDecryptionException"/> class.
        /// </summary>
        /// <param name="message">A descriptive message of the error details</param>
        /// <param name="errors">Errors that lead to the exception.</param>
        public StepOverSignatureDecryptionException(string message, List<KeyValuePair<X509Certificate2, Exception>> errors): base(message)
        {
            // The errors are copied into a new list, so later changes to the caller's list do not
            // show here. A null argument yields an empty list.
            Errors = new List<KeyValuePair<X509Certificate2, Exception>>();
            if (errors != null)
                Errors.AddRange(errors);
        }

        /// <summary>
        /// List of errors that led to the exception.
        /// </summary>
        public List<KeyValuePair<X509Certificate2, Exception>> Errors
        {
            get { return _errors; }
            private set { _errors = value; }
        }
    }
}
