using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when an encrypted document is opened without a read password.
	/// </summary>
	public class PdfReadPasswordIsRequiredException : ApplicationException
	{
		public PdfReadPasswordIsRequiredException()
			: base("The document requires a read password.")
		{
		}
	}
}
