using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when the SDK licence does not include PDF conversion.
	/// </summary>
	public class PdfConversionNotAllowedBySdkLicenseException : ApplicationException
	{
		public PdfConversionNotAllowedBySdkLicenseException(string message)
			: base(message)
		{
		}
	}
}
