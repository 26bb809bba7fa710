using pdftron.PDF;
using pdftron.PDF.Annots;
using System;
using System.Drawing;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfAnnotation
{
    /// <summary>
    /// Describes a highlight annotation placed over one quadrilateral on a page.
    /// </summary>
    public class TextmarkerAnnotationConfiguration : AnnotationConfiguration
    {
        /// <summary>
        /// The constructor to set all parameters.
        /// </summary>
        /// <param name="pageNumber">The page number on which the annotation should appear.</param>
        /// <param name="colorOfAnnotation">The color of the annotation.</param>
        /// <param name="positionOfMarkup">The position of the annotation.</param>
        public TextmarkerAnnotationConfiguration(int pageNumber, int colorOfAnnotation, QuadPointD positionOfMarkup)
        {
            PageNumber = pageNumber;
            ColorOfAnnotation = colorOfAnnotation;
            PositionOfMarkup = positionOfMarkup;
        }

        /// <summary>
        /// The color of the annotation.
        /// </summary>
        public int ColorOfAnnotation { get; set; }

        /// <summary>
        /// This value describes where the annotation should be created.
        /// The points are all real coordinates, like they are given in the document.
        /// (E.g. When a signing field is set to 10px width, set the highest possible X value for the markup to 10px, so it will be between the left and right side of the field.)
        /// 
        /// The points have the following structure:
        /// Left - the value on the x-axis
        /// Bottom - the value on the y-axis
        /// Right - the value on the x-axis
        /// Top - the value on the y-axis
        /// 
        /// There are some rules, how different values have to be used (so it will work and not throw an exception) and what will happen, when values are switched around:
        /// 
        /// Left has to be the most left position on the x-axis.
        /// Bottom has to be the most bottom position on the y-axis.
        /// Right has to be the most right position on the x-axis. When Left is bigger then right, it will throw an exception.
        /// Top has to be the most top position on the y-axis. When Bottom is bigger then top, it will throw an exception.
        /// </summary>
        public QuadPointD PositionOfMarkup { get; set; }

        /// <summary>
        /// The bounding box of the annotation.
        /// </summary>
        public Rect GetAnnotationRectangle()
        {
            // Also guards ApplyToDocument, which reaches this method through GetTextAnnotation
            // before it reads PositionOfMarkup.
            if (PositionOfMarkup == null)
            {
                throw new TextmarkerAnnotationMissingPositionException();
            }
            // Each edge uses only the two corners on that side. For example, LowerLeft (10,20),
            // UpperLeft (12,30), UpperRight (50,31) and LowerRight (48,19) give (10, 19, 50, 31).
            return new Rect()
            {
                x1 = Math.Min(PositionOfMarkup.LowerLeft.X, PositionOfMarkup.UpperLeft.X),
                y1 = Math.Min(PositionOfMarkup.LowerLeft.Y, PositionOfMarkup.LowerRight.Y),
                x2 = Math.Max(PositionOfMarkup.UpperRight.X, PositionOfMarkup.LowerRight.X),
                y2 = Math.Max(PositionOfMarkup.UpperLeft.Y, PositionOfMarkup.UpperRight.Y)
            };
        }

        internal override void ApplyToDocument(PDFDoc doc)
        {
            Page page = doc.GetPage(PageNumber);
            if (page == null)
            {
                throw new PdfPageDoesNotExistException(PageNumber);
            }
            TextMarkup textAnnotation = GetTextAnnotation(doc);
            // The int is read as a packed ARGB value.
            using (pdftron.PDF.ColorPt fillColor = PdfUtilities.ToColorPt(System.Drawing.Color.FromArgb(ColorOfAnnotation)))
            {
                textAnnotation.SetColor(fillColor, 3);
            }
            textAnnotation.SetFlag(global::pdftron.PDF.Annot.Flag.e_read_only, true);
            pdftron.SDF.Obj obj = textAnnotation.GetSDFObj();
            // Corners are written in the order upper-left, upper-right, lower-left, lower-right.
            // Reordering them changes how the quadrilateral is read.
            pdftron.SDF.Obj quadPoints = obj.PutArray("QuadPoints");
            quadPoints.PushBackNumber(PositionOfMarkup.UpperLeft.X);
            quadPoints.PushBackNumber(PositionOfMarkup.UpperLeft.Y);
            quadPoints.PushBackNumber(PositionOfMarkup.UpperRight.X);
            quadPoints.PushBackNumber(PositionOfMarkup.UpperRight.Y);
            quadPoints.PushBackNumber(PositionOfMarkup.LowerLeft.X);
            quadPoints.PushBackNumber(PositionOfMarkup.LowerLeft.Y);
            quadPoints.PushBackNumber(PositionOfMarkup.LowerRight.X);
            quadPoints.PushBackNumber(PositionOfMarkup.LowerRight.Y);
            // A new GUID per apply keeps annotation names unique.
            obj.PutString("NM", Guid.NewGuid().ToString());
            using (Rect popupPosition = new Rect(0, 0, 0, 0))
            {
                using (Popup popup = Popup.Create(doc, popupPosition))
                {
                    textAnnotation.SetPopup(popup);
                }
            }
            PdfUtilities.WriteDateProperties(obj, CreationDateInUtc);
            textAnnotation.RefreshAppearance();
            page.AnnotPushBack(textAnnotation);
            // Passes an empty rectangle here, while the freehand path passes its ink rectangle.
            CheckAndAddPdfACompliancy(doc, textAnnotation, new Rect(0, 0, 0, 0));
        }

        /// <summary>
        /// Creates the highlight in the document and returns it as a TextMarkup built on the same
        /// SDF object.
        /// </summary>
        private TextMarkup GetTextAnnotation(PDFDoc doc)
        {
            using (var annotationRect = GetAnnotationRectangle())
            {
                using (var annot = Annot.Create(doc, Annot.Type.e_Highlight, annotationRect))
                {
                    using (var obj = annot.GetSDFObj())
                    {
                        return new TextMarkup(obj);
                    }
                }
            }
        }
    }
}
