using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when the read password does not open the document.
	/// </summary>
	public class PdfReadPasswordIsInvalidException : ApplicationException
	{
		public PdfReadPasswordIsInvalidException()
			: base("The read password is invalid.")
		{
		}
	}
}
