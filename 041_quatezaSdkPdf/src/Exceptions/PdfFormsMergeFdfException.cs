using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when FDF data can not be merged into the document.
	/// </summary>
	public class PdfFormsMergeFdfException : ApplicationException
	{
		public PdfFormsMergeFdfException(string message)
			: base(message)
		{
		}
	}
}
