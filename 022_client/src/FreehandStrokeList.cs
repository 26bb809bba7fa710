/*
 * Holds the freehand strokes as GraphicsPath objects, together with a stroke width fixed at
 * construction. BuildConfiguration reads the points of each non-empty path and turns them into an
 * SDK stroke of double-precision points. It then wraps all strokes with that width, the given
 * colour and the given line thickness.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Represents a collection of GraphicsPath.
/// </summary>
internal sealed class FreehandStrokeList : List<GraphicsPath>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int penWidth;
	public FreehandStrokeList(int aPenwidth)
	{
		setPenWidth(aPenwidth);
	}

	public int GetStrokeWidth() { return penWidth; }
	private void setPenWidth(int aPenWidth) { penWidth = aPenWidth; }

	public quateza.Sdk.Pdf.PdfAnnotation.FreehandAnnotationConfiguration BuildConfiguration(Color aLineColor, double aLineThickness)
	{
		List<quateza.Sdk.Pdf.PdfAnnotation.FreehandAnnotationStroke> freehandAnnotationStrokes =
			new List<quateza.Sdk.Pdf.PdfAnnotation.FreehandAnnotationStroke>();

		foreach (GraphicsPath path in this)
		{
			// Point types are read along with the points but not used. Only coordinates reach the
			// stroke, and paths with no points are skipped rather than added as empty strokes.
			GraphicsPathIterator pathIterator = new GraphicsPathIterator(path);
			if (pathIterator.Count > 0)
			{
				PointF[] points = new PointF[pathIterator.Count];
				byte[] types = new byte[pathIterator.Count];
				pathIterator.Enumerate(ref points, ref types);
				List<quateza.Sdk.Utilities.Types.PointD> newPoints = new List<quateza.Sdk.Utilities.Types.PointD>();
				foreach (PointF pt in points)
				{
					// Each PointF is widened to double with the same values, so a 3-point path
					// becomes a stroke of 3 PointD in the same order.
					newPoints.Add(new quateza.Sdk.Utilities.Types.PointD() { X = pt.X, Y = pt.Y });
				}

				freehandAnnotationStrokes.Add(new quateza.Sdk.Pdf.PdfAnnotation.FreehandAnnotationStroke(newPoints));
			}
		}
		// The constructor's width and aLineThickness are passed as separate arguments.
		return new quateza.Sdk.Pdf.PdfAnnotation.FreehandAnnotationConfiguration(this.GetStrokeWidth(), aLineColor, aLineThickness, freehandAnnotationStrokes);
	}
}
