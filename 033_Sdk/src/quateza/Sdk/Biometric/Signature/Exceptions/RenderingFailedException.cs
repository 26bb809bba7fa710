/*
 * Reports a rendering failure while carrying the signature data container involved. Both
 * constructors store the container, unchecked and so possibly null, through one setter, and
 * callers read it back through the read-only SignatureDataContainer property.
 */
using System;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Exceptions
{
	public sealed class RenderingFailedException : ApplicationException
	{
		private ISignatureDataContainer _signatureDataContainer;

		public RenderingFailedException(ISignatureDataContainer signatureDataContainer, string message) : base(message)
		{
			SetSignatureDataContainer(signatureDataContainer);
		}

		public RenderingFailedException(ISignatureDataContainer signatureDataContainer, string message, Exception innerException) : base(message, innerException)
		{
			SetSignatureDataContainer(signatureDataContainer);
		}

		public ISignatureDataContainer SignatureDataContainer
		{
			get
			{
				return _signatureDataContainer;
			}
		}

		#region Utility methods

		private void SetSignatureDataContainer(ISignatureDataContainer signatureDataContainer)
		{
			_signatureDataContainer = signatureDataContainer;
		}

		#endregion Utility methods
	}
}
