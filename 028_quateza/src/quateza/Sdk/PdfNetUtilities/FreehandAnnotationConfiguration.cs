using System;
using System.Collections.Generic;
using System.Linq;

using pdftron;
using pdftron.PDF;
using pdftron.PDF.Annots;

using quateza.Sdk.Utilities.Geometry;
using quateza.Sdk.PdfNetUtilities.Exceptions;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.PdfNetUtilities
{
	public class FreehandAnnotationConfiguration : AnnotationConfiguration
	{
		private System.Drawing.Color m_PenColor;
		private double m_PenWidth;
		private List<FreehandAnnotationStroke> m_Strokes;

		/// <summary>
		/// PenColor
		/// </summary>
		public System.Drawing.Color PenColor { get { return m_PenColor; } set { m_PenColor = value; } }

		/// <summary>
		/// PenWidth
		/// </summary>
		public double PenWidth { get { return m_PenWidth; } set { m_PenWidth = value; } }

		/// <summary>
		/// Strokes
		/// </summary>
		public List<FreehandAnnotationStroke> Strokes { get { return m_Strokes; } set { m_Strokes = value; } }

		/// <summary>
		/// Calculates the Rectangle Between the Minimum and Maximum X and Y Values Amongst ALL Points in All Strokes
		/// </summary>
		/// <returns>Rectangle</returns>
		public Rect GetAnnotationRectangle()
		{
			//1. Min X
			//2. Min Y
			//3. Max X
			//4. Max Y
			double dMinX = double.MaxValue;
			// The bounds start inverted so that the first point found replaces all four; they keep
			// these values only if no point exists.
			double dMinY = double.MaxValue;
			double dMaxX = double.MinValue;
			double dMaxY = double.MinValue;

			//Check if We Have Any Strokes at All...
			if (this.Strokes == null || this.Strokes.Count <= 0)
			{
				throw new FreehandAnnotationMissingStrokesException();
			}
			foreach (FreehandAnnotationStroke stroke in this.Strokes)
			{
				//Check if There are Any Points in the Current Stroke
				if (stroke != null && stroke.Points != null && stroke.Points.Count > 0)
				{
					for (int i = 0; i < stroke.Points.Count; i++)
					{
						if (stroke.Points[i].X < dMinX) dMinX = stroke.Points[i].X;
						if (stroke.Points[i].Y < dMinY) dMinY = stroke.Points[i].Y;
						if (stroke.Points[i].X > dMaxX) dMaxX = stroke.Points[i].X;
						if (stroke.Points[i].Y > dMaxY) dMaxY = stroke.Points[i].Y;
					}
				}
			}
			// Untouched bounds mean every stroke was null or had no points, so there is nothing to
			// enclose.
			if (Math.Abs(dMinX - double.MaxValue) < 0.01f ||
				Math.Abs(dMinY - double.MaxValue) < 0.01f ||
				Math.Abs(dMaxX - double.MinValue) < 0.01f ||
				Math.Abs(dMaxY - double.MinValue) < 0.01f)
			{
				throw new FreehandAnnotationMissingStrokesException();
			}
			// Takes opposite corners, e.g. points (10,40) and (30,5) give the rectangle
			// (10,5,30,40).
			return new pdftron.PDF.Rect(dMinX, dMinY, dMaxX, dMaxY);
		}

		/// <summary>
		/// AddAnnotationToPdf
		/// </summary>
		/// <param name="pdfDocument"></param>
		public override void AddAnnotationToPdf(pdftron.PDF.PDFDoc pdfDocument)
		{
			// PDFNet page numbers start at 1.
			Page pdfPage = pdfDocument.GetPage(this.PageNumber);
			if (pdfPage == null) { throw new PdfPageDoesNotExistException(this.PageNumber); }

			Ink annotation = Ink.Create(pdfDocument, PdfCoordinateConversion.ToPdfViewingRect(pdfPage, this.GetAnnotationRectangle()));

			//Create only the VALIDATABLE pdfPoints and set them
			if (Strokes == null || Strokes.Count <= 0)
			{
				throw new FreehandAnnotationMissingStrokesException();
			}
			int iStrokeIdx = -1;
			int iPointIdx = -1;
			foreach (FreehandAnnotationStroke stroke in Strokes)
			{
				//Check if We Have Any Points in the Stroke
				if (stroke != null && stroke.Points != null && stroke.Points.Count > 0)
				{
					// Only strokes with points take an index, so ink path indices stay contiguous;
					// the point index restarts for each path.
					iStrokeIdx++;
					iPointIdx = -1;
					for (int iStrokePointIndex = 0; iStrokePointIndex < stroke.Points.Count; iStrokePointIndex++)
					{
						pdftron.PDF.Point viewingPoint = PdfCoordinateConversion.ToPdfViewingPoint(pdfPage, new pdftron.PDF.Point(stroke.Points[iStrokePointIndex].X, stroke.Points[iStrokePointIndex].Y));
						iPointIdx++;
						annotation.SetPoint(iStrokeIdx, iPointIdx, viewingPoint);
					}
				}
			}

			// Channels are scaled to 0–1 and 3 is the component count, e.g. R=255 gives 1.0; alpha
			// becomes opacity, so A=128 gives about 0.50.
			annotation.SetColor(new ColorPt((double)PenColor.R / 255, (double)PenColor.G / 255, (double)PenColor.B / 255), 3);
			annotation.SetOpacity((double)PenColor.A / 255);
			annotation.SetBorderStyle(new pdftron.PDF.Annot.BorderStyle(Annot.BorderStyle.Style.e_solid, PenWidth));
			// Read-only stops viewers from moving or editing the strokes.
			annotation.SetFlag(Annot.Flag.e_read_only, true);

			//Add The Annotation to the Specified Page
			pdfPage.AnnotPushBack(annotation);
		}
	}
}
