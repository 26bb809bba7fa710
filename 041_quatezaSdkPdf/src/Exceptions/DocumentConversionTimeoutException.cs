using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when a document conversion does not finish in time.
	/// </summary>
	public class DocumentConversionTimeoutException : ApplicationException
	{
		public DocumentConversionTimeoutException(string message)
			: base(message)
		{
		}
	}
}
