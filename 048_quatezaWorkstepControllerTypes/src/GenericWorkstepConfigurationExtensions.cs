/*
 * Rewrites element positions in a workstep configuration so that they are measured from the page's
 * upper-left corner, in points. Reading tasks may first need their unit converted and then their
 * corner. Signatures only need the corner. Form fields and attachments are always treated as
 * lower-left. Each conversion takes the page's media-box size from the supplied page-size lists,
 * indexed by one-based page number, and mirrors x or y against that size.
 */
namespace quateza.WorkstepController.Types
{
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using quateza.WorkstepController.Types.Exceptions;
	using quateza.WorkstepController.Types.FormFilling;
	using quateza.WorkstepController.Types.Log;

	public static class GenericWorkstepConfigurationExtensions
	{
		/// <summary>
		/// The pageSizes argument maps each DocRefNumber to that document's page sizes in points.
		/// The list is in page order, so page n is at index n-1.
		/// </summary>
		public static void UpdatePositionsToUpperLeft(this GenericWorkstepConfiguration wsConfig, Dictionary<int, List<SizeF>> pageSizes)
		{
			if (wsConfig.ReadingTaskInformation != null)
			{
				if (wsConfig.ReadingTaskInformation.ReadingTasks != null && wsConfig.ReadingTaskInformation.ReadingTasks.Count > 0)
				{
                    foreach (ReadingTask readingTask in wsConfig.ReadingTaskInformation.ReadingTasks)
                    {
                        if (readingTask.Position != null)
                        {
                            // Units are converted first, so the corner offsets below use the same
                            // points as the page sizes. For example, 10 mm becomes 10 / 25.4 * 72
                            // ≈ 28.35 points.
                            if (wsConfig.ReadingTaskInformation.PositionUnit != Enums.PositionUnits.PdfUnits)
                            {
                                readingTask.Position = TransformRectangleFloatToPoints(readingTask.Position,
                                    wsConfig.ReadingTaskInformation.PositionUnit);
                            }

                            // The unit is converted before the corner, so the offsets are computed
                            // from the page sizes, which are in points, and values in points.
                            if (wsConfig.ReadingTaskInformation.ReferenceCorner !=
                                Enums.ReferenceCorners.Upper_Left)
                            {
                                readingTask.Position =
                                    UpdatePositionToUpperLeft(pageSizes, readingTask.Position,
                                        wsConfig.ReadingTaskInformation.ReferenceCorner, readingTask.DocRefNumber,
                                        readingTask.PageNumber, readingTask.Id);
                            }
                        }
                    }
				}
				// Marked as upper-left and in points even when no tasks exist, so a second call does
				// not convert the positions again.
				wsConfig.ReadingTaskInformation.ReferenceCorner = Enums.ReferenceCorners.Upper_Left;
				wsConfig.ReadingTaskInformation.PositionUnit = Enums.PositionUnits.PdfUnits;
			}

			// The template is marked upper-left only after converting. A later call therefore
			// skips it and does not mirror the signature positions a second time.
			if (wsConfig.SignatureTemplate != null && wsConfig.SignatureTemplate.ReferenceCorner != Enums.ReferenceCorners.Upper_Left)
			{
				if (wsConfig.SignatureTemplate.Sigs != null && wsConfig.SignatureTemplate.Sigs.Count > 0)
				{
					foreach (Sig sig in wsConfig.SignatureTemplate.Sigs)
					{
						// Signatures with no page or with the NoPosition marker keep their value
						// unchanged.
						if (sig.PageNumber != null && sig.Position != PositionedElement.NoPosition)
						{
							sig.Position = UpdatePositionToUpperLeft(pageSizes, sig.Position, wsConfig.SignatureTemplate.ReferenceCorner, sig.DocRefNumber, sig.PageNumber, sig.Id);
						}
					}
				}
				wsConfig.SignatureTemplate.ReferenceCorner = Enums.ReferenceCorners.Upper_Left;
			}
		}

		/// <summary>
		/// Every matching form element and attachment is treated as lower-left. No flag records the
		/// conversion, so a second call with the same sizes mirrors y back to its original value.
		/// PdfForms, FormsGroups, AttachmentFields and AttachmentList are dereferenced directly.
		/// </summary>
		public static void UpdateFormFieldPositionsToUpperLeft(this GenericWorkstepConfiguration wsConfig, List<SizeF> pageSizes, int docRefNumber)
		{
			foreach (PdfFormsGroup pdfFormsGroup in wsConfig.PdfForms.FormsGroups)
			{
				foreach (FormsElement formsElement in pdfFormsGroup.FormsElements.Where(x => x.DocRefNumber == docRefNumber))
				{

					UpdateFormFieldPosition(pageSizes, formsElement);
				}
			}

			foreach (var att in wsConfig.AttachmentFields.AttachmentList.Where(x => x.DocRefNumber == docRefNumber))
			{
				UpdateFormFieldPosition(pageSizes, att);
			}
		}

		private static void UpdateFormFieldPosition(List<SizeF> pageSizes, PositionedElement formsElement)
		{
			// PageNumber must be set and must be at least 1. A null page throws from .Value, and a
			// page beyond the list throws from the indexer.
			SizeF mediaBox = pageSizes[formsElement.PageNumber.Value - 1];
			RectangleF posF = formsElement.Position;
			float x, y;
			UpdatePosition(posF.X, posF.Y, posF.Width, posF.Height, mediaBox.Width, mediaBox.Height,
				Enums.ReferenceCorners.Lower_Left, out x, out y);
			formsElement.Position = new RectangleF(x, y, posF.Width, posF.Height);
		}

		private static RectangleF UpdatePositionToUpperLeft(Dictionary<int, List<SizeF>> pageSizes,
            RectangleF position, Enums.ReferenceCorners referenceCorner, int docRefNumber, int? pageNumber, string id)
		{
			List<SizeF> docPageSizes;
			// A document missing from the map raises the workstep exception. A page number outside
			// that document's list instead fails in the list indexer below.
			if (!pageSizes.TryGetValue(docRefNumber, out docPageSizes))
			{
				throw new GeneralWorkstepException(WscTypesExceptionLogMessage.PageDoesNotExistInDocument(pageNumber, id, docRefNumber));
			}
			SizeF mediaBox = docPageSizes[pageNumber.Value - 1];

			float x, y;
			UpdatePosition(
				position.X, position.Y, position.Width, position.Height, mediaBox.Width, mediaBox.Height,
				referenceCorner, out x, out y);

		  return new RectangleF(x, y, position.Width, position.Height);
		}

		/// <summary>
		/// Same computation as the RectangleF overload, for the RectangleFloat positions used by
		/// reading tasks.
		/// </summary>
		private static RectangleFloat UpdatePositionToUpperLeft(Dictionary<int, List<SizeF>> pageSizes,
            RectangleFloat position, Enums.ReferenceCorners referenceCorner, int docRefNumber, int? pageNumber, string id)
		{
			List<SizeF> docPageSizes;
			if (!pageSizes.TryGetValue(docRefNumber, out docPageSizes))
			{
				throw new GeneralWorkstepException(WscTypesExceptionLogMessage.PageDoesNotExistInDocument(pageNumber, id, docRefNumber));
			}
			SizeF mediaBox = docPageSizes[pageNumber.Value - 1];

			float x, y;
			UpdatePosition(
				position.X, position.Y, position.Width, position.Height, mediaBox.Width, mediaBox.Height,
				referenceCorner, out x, out y);

			return new RectangleFloat(x, y, position.Width, position.Height);
		}

        private static RectangleFloat TransformRectangleFloatToPoints(RectangleFloat position, Enums.PositionUnits unit)
        {
            return new RectangleFloat(TransformValueToPoints(position.X, unit), TransformValueToPoints(position.Y, unit),
                TransformValueToPoints(position.Width, unit), TransformValueToPoints(position.Height, unit));
        }

		/// <summary>
		/// Inches use 72 points per inch. Millimeters use 72/25.4 points per mm, so 25.4 mm comes
		/// out as exactly 72. Any unit without a case is returned unchanged.
		/// </summary>
		private static float TransformValueToPoints(float value, Enums.PositionUnits unit)
		{
			switch (unit)
			{
				case Enums.PositionUnits.PdfUnits:
					return value;
				case Enums.PositionUnits.Inches:
					return value * 72;
				case Enums.PositionUnits.Millimeters:
					return value / 25.4f * 72;
				default:
					return value;
			}
		}

		/// <summary>
		/// Mirrors the origin against the media box and keeps the width and height. Example,
		/// lower-left on an 842-point-high page: a 50-high box at y 100 has its top edge 150 above
		/// the bottom, so the new y is 842 - 50 - 100 = 692.
		/// </summary>
		private static void UpdatePosition(float x, float y, float width, float height, float mediaBoxWidth, float mediaBoxHeight, Enums.ReferenceCorners refCorner, out float newX, out float newY)
		{
            switch(refCorner)
            {
                case Enums.ReferenceCorners.Lower_Left:
                    newX = x;
                    newY = mediaBoxHeight - height - y;
                    break;
                case Enums.ReferenceCorners.Lower_Right:
                    // Right-based corners measure x to the box's right edge. Subtracting both x
                    // and the width gives the left edge, measured from the left.
                    newX = mediaBoxWidth - width - x;
                    newY = mediaBoxHeight - height - y;
                    break;
                case Enums.ReferenceCorners.Upper_Right:
                    newX = mediaBoxWidth - width - x;
                    newY = y;
                    break;
                case Enums.ReferenceCorners.Upper_Left:
                // Upper-left and any unknown corner pass through unchanged.
                default:
                    newX = x;
                    newY = y;
                    break;
            }
		}
	}
}
