/*
 * Signals that signature data failed a consistency check and carries the container involved,
 * exposed read-only through SignatureDataContainer.
 */
using System;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Exceptions
{
    public sealed class SignatureDataIsInconsistentException : ApplicationException
    {
        private ISignatureDataContainer _signatureDataContainer;

        public SignatureDataIsInconsistentException(ISignatureDataContainer signatureDataContainer, string message)
            :
                base(message)
        {
            SetSignatureDataContainer(signatureDataContainer);
        }

        public ISignatureDataContainer SignatureDataContainer
        {
            get { return _signatureDataContainer; }
        }

        #region internal

        /// <summary>
        /// The this qualifier is needed because the parameter hides the field of the same name.
        /// </summary>
        private void SetSignatureDataContainer(ISignatureDataContainer _signatureDataContainer)
        {
            this._signatureDataContainer = _signatureDataContainer;
        }

        #endregion
    }
}
