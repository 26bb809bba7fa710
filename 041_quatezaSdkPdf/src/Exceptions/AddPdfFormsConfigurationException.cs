using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when form fields to add are configured wrongly.
	/// </summary>
	public class AddPdfFormsConfigurationException : ApplicationException
	{
		public AddPdfFormsConfigurationException(string message)
			: base(message)
		{
		}
	}
}
