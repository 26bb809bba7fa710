using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfAnnotation
{
    /// <summary>
    /// Builds an ink annotation from one or more strokes, drawn with a single pen colour, width and
    /// opacity.
    /// </summary>
    public class FreehandAnnotationConfiguration : AnnotationConfiguration
    {
        /// <summary>
        /// The default constructor.
        /// </summary>
        public FreehandAnnotationConfiguration()
        {
            Strokes = new List<FreehandAnnotationStroke>();
        }

        /// <summary>
        /// The constructor to set all parameters.
        /// </summary>
        /// <param name="pageNumber">The page number on which the annotation should appear.</param>
        /// <param name="penColor">The color of the freehand annotation.</param>
        /// <param name="penWidth">The penWidth of the freehand annotation.</param>
        /// <param name="strokes">The list of strokes with all points, where the freehand annotation should appear.</param>
        public FreehandAnnotationConfiguration(int pageNumber, Color penColor, double penWidth, List<FreehandAnnotationStroke> strokes)
        {
            PageNumber = pageNumber;
            PenColor = penColor;
            PenWidth = penWidth;
            Strokes = strokes;
        }

        /// <summary>
        /// The color of the freehand annotation.
        /// </summary>
        public Color PenColor { get; set; }

        /// <summary>
        /// The width of the freehand annotation.
        /// </summary>
        public double PenWidth { get; set; }

        /// <summary>
        /// The list of strokes with all points, where the freehand annotation should appear.
        /// </summary>
        public List<FreehandAnnotationStroke> Strokes { get; set; }

        /// <summary>
        /// Calculate the bounding box of the freehand annotation.
        /// </summary>
        /// <param name="penWidth">The width with which the pen will create the freehand annotation.</param>
        /// <returns>Rect containing the left, bottom, right and top values of the annotation.</returns>
        public Rect GetAnnotationRectangle(double penWidth)
        {
            // Sentinels for the bounding-box search. If they are still unchanged after the loop,
            // no usable point was found.
            double smallestX = double.MaxValue;
            double smallestY = double.MaxValue;
            double biggestX = double.MinValue;
            double biggestY = double.MinValue;

            // A null or empty stroke list is rejected before any point is read.
            if (Strokes == null || Strokes.Count <= 0)
            {
                throw new FreehandAnnotationMissingStrokesException();
            }
            foreach (FreehandAnnotationStroke stroke in Strokes)
            {
                // Null strokes, and strokes with null or empty point lists, are skipped rather
                // than rejected.
                if (stroke != null && stroke.Points != null && stroke.Points.Count > 0)
                {
                    for (int i = 0; i < stroke.Points.Count; i++)
                    {
                        if (stroke.Points[i].X < smallestX) smallestX = stroke.Points[i].X;
                        if (stroke.Points[i].Y < smallestY) smallestY = stroke.Points[i].Y;
                        if (stroke.Points[i].X > biggestX) biggestX = stroke.Points[i].X;
                        if (stroke.Points[i].Y > biggestY) biggestY = stroke.Points[i].Y;
                    }
                }
            }
            // Any bound still at its sentinel means every stroke was skipped, which is treated the
            // same as having no strokes.
            if (Math.Abs(smallestX - double.MaxValue) < 0.01 || Math.Abs(smallestY - double.MaxValue) < 0.01 || Math.Abs(biggestX - double.MinValue) < 0.01 || Math.Abs(biggestY - double.MinValue) < 0.01)
            {
                throw new FreehandAnnotationMissingStrokesException();
            }
            // Widens the box by the pen width on every side so thick lines are not clipped. For
            // example, X from 10 to 50, Y from 20 to 40 and width 2 give (8, 18, 52, 42).
            return new Rect(smallestX - penWidth, smallestY - penWidth, biggestX + penWidth, biggestY + penWidth);
        }

        internal override void ApplyToDocument(PDFDoc doc)
        {
            Page page = doc.GetPage(PageNumber);
            if (page == null)
            {
                throw new PdfPageDoesNotExistException(PageNumber);
            }
            // The rectangle comes from unrotated stroke points and is then mapped onto the page's
            // orientation.
            Rect inkRectangle = PdfUtilities.ToRotatedRect(page, GetAnnotationRectangle(PenWidth));
            using (pdftron.PDF.Annots.Ink inkAnnotation = Ink.Create(doc, inkRectangle))
            {
                if (Strokes == null || Strokes.Count <= 0)
                {
                    throw new FreehandAnnotationMissingStrokesException();
                }
                // Starts at -1 and counts only drawable strokes, so ink path indices stay
                // contiguous (0, 1, 2…) even when some strokes were skipped.
                int strokeCounter = -1;
                foreach (FreehandAnnotationStroke stroke in Strokes)
                {
                    if (stroke != null && stroke.Points != null && stroke.Points.Count > 0)
                    {
                        strokeCounter++;
                        // Point indices restart at 0 for every path.
                        int pointCounter = -1;
                        foreach (PointD point in stroke.Points)
                        {
                            using (pdftron.PDF.Point translatedPoint = PdfUtilities.ToPdfPoint(page, point))
                            {
                                pointCounter++;
                                inkAnnotation.SetPoint(strokeCounter, pointCounter, translatedPoint);
                            }
                        }
                    }
                }
                using (ColorPt color = PdfUtilities.ToColorPt(PenColor))
                {
                    // Three colour components, so the colour is set as RGB.
                    inkAnnotation.SetColor(color, 3);
                }
                // Opacity comes from the colour's alpha channel. For example, A = 128 gives about
                // 0.502.
                inkAnnotation.SetOpacity(PenColor.A / (double)255);
                inkAnnotation.SetBorderStyle(new Annot.BorderStyle(Annot.BorderStyle.Style.e_solid, PenWidth));
                inkAnnotation.SetFlag(Annot.Flag.e_read_only, true);
                Obj obj = inkAnnotation.GetSDFObj();
                // A fresh GUID on every apply gives each annotation a unique name, even when the
                // same configuration is applied twice.
                obj.PutString("NM", Guid.NewGuid().ToString());
                using (Rect popupPosition = new Rect(0, 0, 0, 0))
                {
                    using (Popup popup = Popup.Create(doc, popupPosition))
                    {
                        inkAnnotation.SetPopup(popup);
                    }
                }
                // Regenerates the appearance only after the points, colour, opacity and border are
                // set, so the drawn stream reflects them.
                inkAnnotation.RefreshAppearance();
                PdfUtilities.WriteDateProperties(obj, CreationDateInUtc);
                page.AnnotPushBack(inkAnnotation);
                // Runs after the annotation is already on the page, using the rotated ink
                // rectangle.
                CheckAndAddPdfACompliancy(doc, inkAnnotation, inkRectangle);
            }
        }
    }
}
