using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Carries the raw container string for callers. The string is also appended to the message
	/// after a newline.
	/// </summary>
	public class InvalidSignatureDataContainerException : ApplicationException
	{
		private string signatureDataContainerString;

		public string SignatureDataContainerString => signatureDataContainerString;

		/// <summary>
		/// The message becomes the given text, a newline, then the container string.
		/// </summary>
		public InvalidSignatureDataContainerException(string message, string signatureDataContainerString, Exception innerException)
			: base(message + Environment.NewLine + signatureDataContainerString, innerException)
		{
			SetSignatureDataContainerString(signatureDataContainerString);
		}

		private void SetSignatureDataContainerString(string value)
		{
			signatureDataContainerString = value;
		}
	}
}
