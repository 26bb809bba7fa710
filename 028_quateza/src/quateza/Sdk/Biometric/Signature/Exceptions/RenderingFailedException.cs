/*
 * Signals that rendering failed and keeps the signature data container that was being rendered, so
 * a caller catching it can still reach the captured data through SignatureDataContainer.
 */
using System;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Exceptions
{
    public sealed class RenderingFailedException : ApplicationException
    {
        private ISignatureDataContainer _signatureDataContainer;

        public RenderingFailedException(ISignatureDataContainer signatureDataContainer, string message)
            :
                base(message)
        {
            SetSignatureDataContainer(signatureDataContainer);
        }

        public RenderingFailedException(ISignatureDataContainer signatureDataContainer, string message,
                                        Exception innerException)
            :
                base(message, innerException)
        {
            SetSignatureDataContainer(signatureDataContainer);
        }

        public ISignatureDataContainer SignatureDataContainer
        {
            get { return _signatureDataContainer; }
        }

        #region internal

        /// <summary>
        /// The parameter shares the field's name, so the this qualifier is what makes the
        /// assignment reach the field instead of the parameter.
        /// </summary>
        private void SetSignatureDataContainer(ISignatureDataContainer _signatureDataContainer)
        {
            this._signatureDataContainer = _signatureDataContainer;
        }

        #endregion
    }
}
