using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when a text marker annotation has no position.
	/// </summary>
	public class TextmarkerAnnotationMissingPositionException : ApplicationException
	{
		public TextmarkerAnnotationMissingPositionException()
			: base("The text marker annotation has no position.")
		{
		}
	}
}
