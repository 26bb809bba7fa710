using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when a typewriter annotation has no font settings.
	/// </summary>
	public class TypewriterAnnotationMissingFontsettingsException : ApplicationException
	{
		public TypewriterAnnotationMissingFontsettingsException()
			: base("The typewriter annotation has no font settings.")
		{
		}
	}
}
