using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when a document conversion fails.
	/// </summary>
	public class DocumentConversionException : ApplicationException
	{
		public DocumentConversionException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
