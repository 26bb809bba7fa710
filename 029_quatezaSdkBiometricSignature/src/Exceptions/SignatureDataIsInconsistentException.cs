/*
 * Signals inconsistent signature data and keeps the related signature data container for the
 * handler. The caller passes the message in; the constructor does not apply the MESSAGE constant,
 * so callers decide whether to use it.
 */
using System;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Exceptions
{
    public sealed class SignatureDataIsInconsistentException : ApplicationException
    {
        /// <summary>
        /// Text of the error a remote channel client sends for inconsistent signature data.
        /// </summary>
        public const string MESSAGE = "Signature data is inconsistent";

        /// <summary>
        /// Set once by the constructor and exposed read-only through SignatureDataContainer.
        /// </summary>
        private ISignatureDataContainer signatureDataContainer;

        public SignatureDataIsInconsistentException(ISignatureDataContainer signatureDataContainer, string message)
            : base(message)
        {
            SetSignatureDataContainer(signatureDataContainer);
        }

        public ISignatureDataContainer SignatureDataContainer
        {
            get { return signatureDataContainer; }
        }

        private void SetSignatureDataContainer(ISignatureDataContainer container)
        {
            signatureDataContainer = container;
        }
    }
}
