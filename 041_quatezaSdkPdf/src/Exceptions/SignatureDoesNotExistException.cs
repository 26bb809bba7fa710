using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when no signature field of the given name is in the document.
	/// </summary>
	public class SignatureDoesNotExistException : ApplicationException
	{
		public SignatureDoesNotExistException(string fieldName)
			: base("The signature '" + fieldName + "' does not exist.")
		{
		}
	}
}
