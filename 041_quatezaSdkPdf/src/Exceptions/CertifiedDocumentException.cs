using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when a certified document does not allow the requested change.
	/// </summary>
	public class CertifiedDocumentException : ApplicationException
	{
		public CertifiedDocumentException(string message)
			: base(message)
		{
		}
	}
}
