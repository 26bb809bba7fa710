/*
 * Converts rectangles between PDFNet's corner-based Rect and the origin-plus-size RectangleD,
 * moves them through page matrices, and reads the text of widget and free-text annotations.
 */
using pdftron.Common;
using pdftron.PDF;
using pdftron.PDF.Annots;
using System;

namespace quateza.Sdk.Pdf.PdfParser.Internal
{
	internal class Utils
	{
		/// <summary>
		/// Only the two stored corners are mapped; Normalize then reorders them so x1 is at most x2
		/// and y1 at most y2.
		/// </summary>
		public static void TransformPosition(Matrix2D matrix, ref Rect rect)
		{
			double x1 = rect.x1, x2 = rect.x2, y1 = rect.y1, y2 = rect.y2;
			matrix.Mult(ref x1, ref y1);
			matrix.Mult(ref x2, ref y2);
			rect = new Rect(x1, y1, x2, y2);
			rect.Normalize();
		}

		/// <summary>
		/// Applies the inverse of the given matrix, taking a rectangle from the transformed space
		/// back to the matrix's source space.
		/// </summary>
		public static Utilities.Types.RectangleD InversePosition(Matrix2D matrixToBeInverted,
			Utilities.Types.RectangleD rectangle)
		{
			var matrix = matrixToBeInverted.Inverse();
			var pdftronRect = ToRect(rectangle);
			TransformPosition(matrix, ref pdftronRect);
			return ToRectangle(pdftronRect);
		}

		public static Utilities.Types.RectangleD ToRectangle(Rect rect)
		{
			var rectangle = new Utilities.Types.RectangleD(rect.x1, rect.y1, rect.x2 - rect.x1,
				rect.y2 - rect.y1);
			return rectangle;
		}

		public static Rect ToRect(Utilities.Types.RectangleD rectangleD)
		{
			var rect = new Rect(rectangleD.X, rectangleD.Y, rectangleD.X + rectangleD.Width,
				rectangleD.Y + rectangleD.Height);
			return rect;
		}

		/// <summary>
		/// Widgets give text only when they are text fields, other widgets give an empty string,
		/// and any other annotation is read as FreeText contents.
		/// </summary>
		public static string GetAnnotText(Annot annot, Annot.Type type)
		{
			if (!annot.IsValid())
			{
				return string.Empty;
			}

			if (type == Annot.Type.e_Widget)
			{
				using (var field = new Field(annot.GetSDFObj()))
				{
					if (!field.IsValid())
					{
						return string.Empty;
					}

					if (field.GetType() == Field.Type.e_text)
					{
						return field.GetValueAsString();
					}
				}

				return string.Empty;
			}

			using (var freetext = new FreeText(annot))
			{
				return freetext.GetContents();
			}
		}
	}
}
