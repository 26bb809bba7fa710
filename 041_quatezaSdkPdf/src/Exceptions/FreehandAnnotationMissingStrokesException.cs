using System;

namespace quateza.Sdk.Pdf.Exceptions
{
	/// <summary>
	/// Raised when a freehand annotation has no strokes.
	/// </summary>
	public class FreehandAnnotationMissingStrokesException : ApplicationException
	{
		public FreehandAnnotationMissingStrokesException()
			: base("The freehand annotation has no strokes.")
		{
		}
	}
}
