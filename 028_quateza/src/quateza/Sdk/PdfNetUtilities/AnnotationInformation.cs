/*
 * Holds an annotation's page number and rectangle position; PageNumber stays -1 until something
 * sets it.
 */
using pdftron.PDF.Annots;

namespace quateza.Sdk.PdfNetUtilities
{
	public class AnnotationInformation
	{
		private int m_PageNumber = -1;
		private System.Drawing.RectangleF m_Position;

		public int PageNumber { get { return m_PageNumber; } set { m_PageNumber = value; } }

		public System.Drawing.RectangleF Position { get { return m_Position; } set { m_Position = value; } }
	}
}
