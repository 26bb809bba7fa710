using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when a form field to fill is not in the document.
	/// </summary>
	public class PdfFormsFillingFieldNotFoundException : ApplicationException
	{
		public PdfFormsFillingFieldNotFoundException(string message)
			: base(message)
		{
		}
	}
}
