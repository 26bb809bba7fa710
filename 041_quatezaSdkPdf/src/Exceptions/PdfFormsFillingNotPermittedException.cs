using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when the document security does not allow a field to be filled.
	/// </summary>
	public class PdfFormsFillingNotPermittedException : ApplicationException
	{
		public PdfFormsFillingNotPermittedException(string message)
			: base(message)
		{
		}
	}
}
