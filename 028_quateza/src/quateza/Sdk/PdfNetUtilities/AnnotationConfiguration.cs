/*
 * Base for annotations that a subclass draws onto one page of a PDFDoc, such as freehand ink.
 */
using pdftron.PDF;

namespace quateza.Sdk.PdfNetUtilities
{
	public abstract class AnnotationConfiguration
	{
		private int m_PageNumber;

		public int PageNumber { get { return m_PageNumber; } set { m_PageNumber = value; } }

		public abstract void AddAnnotationToPdf(PDFDoc pdfDocument);
	}
}
