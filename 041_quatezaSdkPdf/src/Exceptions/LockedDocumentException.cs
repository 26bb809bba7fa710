using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when a signature lock does not allow the requested change.
	/// </summary>
	public class LockedDocumentException : ApplicationException
	{
		public LockedDocumentException(string message)
			: base(message)
		{
		}
	}
}
