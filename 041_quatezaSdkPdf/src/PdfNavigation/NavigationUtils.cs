/*
 * Converts PDF destinations into TargetPosition values and those into rectangles on a page.
 * GetTargetLocationFromDestination reads the operands of the destination's explicit array
 * according to its fit type and works out a page number, using GetTargetLocationValue to read each
 * operand as a nullable number. TargetPositionToRectangle then maps the fields that are present to
 * x, y, width and height, filling gaps from the page height or zero.
 */
using System;
using System.Linq;
using pdftron.PDF;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfNavigation
{
    public static class NavigationUtils
    {
        /// <summary>
        /// Example: a FitR target with Left 50, Bottom 100, Right 250 and Top 400 gives x 50, y
        /// 100, width 200, height 300; an XYZ target with Left 72 and Top 700 gives x 72, y 700 and
        /// zero size.
        /// </summary>
        public static RectangleD TargetPositionToRectangle(Page page, TargetPosition targetPosition)
        {
            //fallback = page size
            double pageWidth = page.GetPageWidth();
            double pageHeight = page.GetPageHeight();

            //target location -> rectangle
            double x = targetPosition.Left ?? 0f, y = 0f, width = 0f, height = 0f;
            // Bottom wins over Top for y; height is set only when both exist, and y falls back to
            // the page height when neither does.
            if (targetPosition.Bottom.HasValue) {
                y = targetPosition.Bottom.Value;
                if (targetPosition.Top.HasValue)
                    height = targetPosition.Top.Value - targetPosition.Bottom.Value;
            }
            else if (targetPosition.Top.HasValue)
                y = targetPosition.Top ?? 0f;
            else
                y = pageHeight;
            if (targetPosition.Left.HasValue && targetPosition.Right.HasValue)
                width = targetPosition.Right.Value - targetPosition.Left.Value;


            // Only a 90 degree rotation changes the result: y is flipped against the page height
            // unless it already lies within 0.1 of it, e.g. height 792 and y 700 give 92, while
            // the page height fallback stays 792.
            switch (page.GetRotation())
            {
                case Page.Rotate.e_90:
                    if (Math.Abs(pageHeight - y) > 0.1)
                        y = pageHeight - y;
                    break;
                case Page.Rotate.e_180:
                    break;
                case Page.Rotate.e_270:
                    break;
            }

            return new RectangleD(x, y, width, height);
        }
        internal static TargetPosition GetTargetLocationFromDestination(Destination d)
        {
            // An explicit destination array holds the page at index 0 and the fit name at index 1,
            // so the operands read below start at index 2.
            using (pdftron.SDF.Obj dest = d.GetExplicitDestObj())
            {
                Destination.FitType type = d.GetFitType();
                float? left = null, top = null, right = null, bottom = null, zoom = null;
                // Fit types not listed here, such as Fit and FitB, carry no operands and leave
                // every field null.
                switch (type)
                {
                    case Destination.FitType.e_FitH:
                    case Destination.FitType.e_FitBH:
                        top = GetTargetLocationValue(dest, 2);
                        break;
                    case Destination.FitType.e_FitV:
                    case Destination.FitType.e_FitBV:
                        left = GetTargetLocationValue(dest, 2);
                        break;
                    case Destination.FitType.e_FitR:
                        left = GetTargetLocationValue(dest, 2);
                        bottom = GetTargetLocationValue(dest, 3);
                        right = GetTargetLocationValue(dest, 4);
                        top = GetTargetLocationValue(dest, 5);
                        break;
                    case Destination.FitType.e_XYZ:
                        left = GetTargetLocationValue(dest, 2);
                        top = GetTargetLocationValue(dest, 3);
                        zoom = GetTargetLocationValue(dest, 4);
                        break;
                }

                // A missing page gives 0, which triggers the fallback below.
                int page = d.GetPage()?.GetIndex() ?? 0;
                if (page <= 0)
                {
                    //US446 / PDF-5218: fallback for refs from external doc in local doc (pdftron return -1)
                    pdftron.SDF.Obj ddict = d.GetSDFObj();
                    // A number in the first slot is read as a zero-based page number, as remote
                    // go-to destinations store it, so 3 becomes page 4.
                    if (ddict.IsArray() && ddict.Size() > 0 && ddict.GetAt(0).IsNumber())
                        page = (int)ddict.GetAt(0).GetNumber() + 1;
                }
                
                return new TargetPosition
                {
                    Bottom = bottom, Left = left, Right = right, Top = top, Zoom = zoom,
                    PageNumber = page
                };
            }
        }
        /// <summary>
        /// Returns null, so the current value is kept, when the index is out of range, the entry
        /// is not a number, or reading throws.
        /// </summary>
        private static float? GetTargetLocationValue(pdftron.SDF.Obj obj, int index)
        {
            try
            {
                // A short array yields null, e.g. an XYZ array of four entries has no index 4, so
                // its zoom stays null.
                if (obj.Size() > index )
                {
                    pdftron.SDF.Obj result = obj.GetAt(index);
                    if (result != null && result.IsNumber())
                        return (float?)result.GetNumber();
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and the value is null.
                SdkLogging.Log("OBJECT DICTIONARY WITHOUT TARGET LOCATION", ex);
            }
            return null;
        }
    }

}
