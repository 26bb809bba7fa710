using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when a page can not be rendered with the given settings.
	/// </summary>
	public class PdfRenderPageException : ApplicationException
	{
		public PdfRenderPageException(string message)
			: base(message)
		{
		}
	}
}
