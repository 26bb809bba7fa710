using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when a page number is not in the document.
	/// </summary>
	public class PdfPageDoesNotExistException : ApplicationException
	{
		public PdfPageDoesNotExistException(int pageNumber)
			: base("The page " + pageNumber + " does not exist.")
		{
		}
	}
}
