/*
 * Rewrites the points of freehand ink strokes from unrotated page coordinates into the page's
 * rotated frame, then adds the annotations to the PDF. AddFreehandAnnotations builds one
 * configuration per stroke list and passes them as the first parameter, the slot ExecuteOnDocument
 * reads. There, each stroke's points are replaced in place before the whole list, including any
 * non-freehand entries, goes to AddAnnotations.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using quateza.Sdk.Pdf;
using quateza.Sdk.Pdf.PdfAnnotation;
using quateza.Sdk.Utilities.Types;

/// <summary>
/// Adds freehand annotations to a PDF document, rotating their points to match the rotation of the page.
/// </summary>
internal sealed class FreehandRotationCommand : PdfOperationBase
{
    public FreehandRotationCommand(PdfSignController aController) : base(aController.PdfFile, "PLACEFIELD_VERIFYVALIDITY_DESCRIPTION_DATASIGO") { }

    #region Rotate the ink

    override protected object ExecuteOnDocument(PdfDocument aDocument, params object[] aParameters)
    {
        var annotationConfigurations = aParameters[0] as List<AnnotationConfiguration>;
        if (annotationConfigurations == null)
        {
            return null;
        }
        foreach (var annotationConfiguration in annotationConfigurations.OfType<FreehandAnnotationConfiguration>())
        {
            PdfPageInformation pageInformation = aDocument.GetPageSize(annotationConfiguration.PageNumber);
            // Width and height are taken without rotation, so the formulas below map from the
            // unrotated page box.
            SizeD pageSize = pageInformation.GetPageSizeInPointsWithoutRotation();

            foreach (FreehandAnnotationStroke stroke in annotationConfiguration.Strokes)
            {
                List<PointD> rotatedPoints = new List<PointD>();
                foreach (PointD point in stroke.Points)
                {
                    // Example on a 600 by 800 point page with point (100, 50): 90 gives (50, 500),
                    // 180 gives (500, 750), 270 gives (750, 100).
                    switch (pageInformation.PageRotationInDegrees)
                    {
                        case 0:
                        case 360:
                            rotatedPoints.Add(point);
                            break;
                        case 90:
                            rotatedPoints.Add(new PointD(point.Y, pageSize.Width - point.X));
                            break;
                        case 180:
                            rotatedPoints.Add(new PointD(pageSize.Width - point.X, pageSize.Height - point.Y));
                            break;
                        case 270:
                            rotatedPoints.Add(new PointD(pageSize.Height - point.Y, point.X));
                            break;
                        default:
                            // Any other angle throws, and strokes processed before it keep their
                            // rewritten points.
                            throw new ApplicationException(string.Format("Unsupported page rotation {0}", pageInformation.PageRotationInDegrees));
                    }
                }

                // The stroke's own list is replaced, so the caller's configuration objects are
                // changed.
                stroke.Points.Clear();
                stroke.Points.AddRange(rotatedPoints);
            }
        }
        aDocument.AddAnnotations(annotationConfigurations);
        return null;
    }

    public void AddFreehandAnnotations(Color aStampColor, float aStrokeWidth, ICollection<FreehandStrokeList> aStrokeLists)
    {
        // Null or empty input returns without touching the document.
        if (aStrokeLists == null || aStrokeLists.Count == 0)
        {
            return;
        }

        var freehandAnnotations = aStrokeLists.Select((a) => a.BuildConfiguration(aStampColor, aStrokeWidth)).Cast<AnnotationConfiguration>().ToList();
        ExecuteWithSave(new object[] { freehandAnnotations }, false);
    }

    #endregion
}
