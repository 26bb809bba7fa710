using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when no font of the given name can be found.
	/// </summary>
	public class InvalidFontNameException : ApplicationException
	{
		public InvalidFontNameException(string fontName)
			: base("The font '" + fontName + "' can not be found.")
		{
		}
	}
}
