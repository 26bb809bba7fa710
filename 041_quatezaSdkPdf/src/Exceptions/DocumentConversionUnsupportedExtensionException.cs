using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when no converter is available for a file extension.
	/// </summary>
	public class DocumentConversionUnsupportedExtensionException : ApplicationException
	{
		public DocumentConversionUnsupportedExtensionException(string fileExtension)
			: base("Conversion of '" + fileExtension + "' files is not supported.")
		{
		}

		public DocumentConversionUnsupportedExtensionException(string fileExtension, string message)
			: base("Conversion of '" + fileExtension + "' files is not supported: " + message)
		{
		}
	}
}
