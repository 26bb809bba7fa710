using System;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Exceptions
{
    /// <summary>
    /// Carries the offending signature data alongside the message so a handler can inspect which
    /// container failed the consistency check.
    /// </summary>
    [Serializable]
    public sealed class SignatureDataIsInconsistentException : ApplicationException
    {
        private ISignatureDataContainer _signatureDataContainer;

        /// <summary>
        /// <para>Constructor with specified signature data container and exception message</para>
        /// </summary>
        /// <param name="signatureDataContainer">signature data that caused the exception</param>
        /// <param name="message">exception message</param>
        public SignatureDataIsInconsistentException(ISignatureDataContainer signatureDataContainer, string message)
            : base(message)
        {
            SetSignatureDataContainer(signatureDataContainer);
        }

        /// <summary>
        ///     <para>Signature data container that has caused the exception</para>
        /// </summary>
        public ISignatureDataContainer SignatureDataContainer
        {
            get { return _signatureDataContainer; }
        }

        /// <summary>
        /// The container is only assigned at construction; the property exposes no setter, so it
        /// stays fixed for the exception's lifetime.
        /// </summary>
        private void SetSignatureDataContainer(ISignatureDataContainer value)
        {
            _signatureDataContainer = value;
        }
    }
}
