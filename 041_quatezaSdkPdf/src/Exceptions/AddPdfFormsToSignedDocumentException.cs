using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when form fields other than signature fields are added to a signed document.
	/// </summary>
	public class AddPdfFormsToSignedDocumentException : ApplicationException
	{
		public AddPdfFormsToSignedDocumentException(string message)
			: base(message)
		{
		}
	}
}
