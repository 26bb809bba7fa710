using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Biometric.Signature.Exceptions
{
    /// <summary>
    /// Exception type to wrap multiple decryption exceptions that arise when decrypting data using several certificates.
    /// </summary>
    public class StepOverSignatureDecryptionException : ApplicationException
    {
        private List<KeyValuePair<X509Certificate2, Exception>> _errors;

        /// <inheritdoc />
        public StepOverSignatureDecryptionException(string message, List<KeyValuePair<X509Certificate2, Exception>> errors)
            : base(message)
        {
            // Errors is never null: a null argument yields an empty list.
            Errors = new List<KeyValuePair<X509Certificate2, Exception>>();
            if (errors != null)
            {
                // Entries are copied into a new list, so later changes to the caller's list do not
                // show up here, though the certificates and exceptions themselves are shared.
                Errors.AddRange(errors);
            }
        }

        /// <summary>
        /// Gets a list of <see cref="X509Certificate2"/>, <see cref="Exception"/> items, where each item tuple has a certificate and an exception.
        /// </summary>
        public List<KeyValuePair<X509Certificate2, Exception>> Errors
        {
            get => _errors;

            private set => _errors = value;
        }
    }
}
