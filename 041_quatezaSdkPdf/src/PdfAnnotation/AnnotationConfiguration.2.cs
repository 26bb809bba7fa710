using System;
using pdftron.SDF;
using pdftron.PDF;

namespace quateza.Sdk.Pdf.PdfAnnotation
{
	/// <summary>
	/// Base for annotation settings applied to a document. The PDF/A flag is internal, so only code
	/// in this assembly can set it.
	/// </summary>
	public abstract class AnnotationConfiguration
	{
		private int pageNumber;

		private bool pdfACompliant;

		private DateTime? creationDateInUtc;

		public int PageNumber
		{
			get
			{
				return pageNumber;
			}
			set
			{
				pageNumber = value;
			}
		}

		internal bool IsPdfACompliant()
		{
			return pdfACompliant;
		}

		internal void SetPdfACompliant(bool value)
		{
			pdfACompliant = value;
		}

		public DateTime? CreationDateInUtc
		{
			get
			{
				return creationDateInUtc;
			}
			set
			{
				creationDateInUtc = value;
			}
		}

		internal abstract void ApplyToDocument(PDFDoc pdfDocument);

		/// <summary>
		/// Does nothing unless PDF/A is enabled. It rewrites the annotation appearance so that
		/// every element strokes and fills in the ICC colour space.
		/// </summary>
		protected void CheckAndAddPdfACompliancy(PDFDoc pdfDocument, Annot ink, Rect rect)
		{
			if (!IsPdfACompliant())
			{
				return;
			}
			Obj appearance = ink.GetAppearance();
			using ElementReader elementReader = new ElementReader();
			using ElementWriter elementWriter = new ElementWriter();
			// The reader walks the old appearance while the writer builds a new stream in the same
			// document.
			elementReader.Begin(appearance);
			elementWriter.Begin(pdfDocument);
			using (ColorSpace cs = PdfUtilities.LoadIccColorSpace(pdfDocument))
			{
				Element element;
				while ((element = elementReader.Next()) != null)
				{
					GState gState = element.GetGState();
					gState.SetStrokeColorSpace(cs);
					gState.SetFillColorSpace(cs);
					elementWriter.WriteElement(element);
				}
			}
			elementReader.End();
			Obj obj = elementWriter.End();
			Obj oldRectArray = appearance.FindObj(ResourceStrings.GetString(-469347650));
			// The old appearance's rectangle wins when it is an array of at least four numbers.
			// Otherwise the rect argument is used.
			if (oldRectArray != null && oldRectArray.IsArray() && oldRectArray.Size() >= 4)
			{
				rect = new Rect(oldRectArray.GetAt(0).GetNumber(), oldRectArray.GetAt(1).GetNumber(), oldRectArray.GetAt(2).GetNumber(), oldRectArray.GetAt(3).GetNumber());
			}
			obj.PutRect(ResourceStrings.GetString(-469347650), rect.x1, rect.y1, rect.x2, rect.y2);
			obj.PutName(ResourceStrings.GetString(-469347637), ResourceStrings.GetString(-469347623));
			obj.PutName(ResourceStrings.GetString(-469347614), ResourceStrings.GetString(-469347601));
			// The rebuilt stream replaces the old appearance, then one entry is removed from the
			// annotation dictionary.
			ink.SetAppearance(obj);
			ink.GetSDFObj().Erase(ResourceStrings.GetString(-469347587));
		}
	}
}
