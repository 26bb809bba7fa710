using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when the XMP metadata of a document is not valid XML.
	/// </summary>
	public class InvalidXmpDataException : ApplicationException
	{
		public InvalidXmpDataException(Exception innerException)
			: base("The XMP metadata is not valid XML.", innerException)
		{
		}
	}
}
