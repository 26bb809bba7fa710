/*
 * Signals a signature that could not be rendered and carries its signature data container, stored
 * as given even if null, so a handler can still reach the captured data. Both constructors store
 * the container through the same setter.
 */
using System;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Exceptions
{
	public sealed class RenderingFailedException : ApplicationException
	{
		private ISignatureDataContainer signatureDataContainer;

		public RenderingFailedException(ISignatureDataContainer signatureDataContainer, string message) : base(message)
		{
			SetSignatureDataContainer(signatureDataContainer);
		}

		public RenderingFailedException(ISignatureDataContainer signatureDataContainer, string message,
										Exception innerException) : base(message, innerException)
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
