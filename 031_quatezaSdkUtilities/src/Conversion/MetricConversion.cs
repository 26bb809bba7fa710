/*
 * Converts lengths between PDF units, pixels at a given dpi, inches and millimetres; points are
 * treated as the same unit as PDF units. Each conversion handles single values and also the SizeD,
 * PointD and RectangleD types and their System.Drawing float counterparts. The composite overloads
 * convert each coordinate independently through the scalar methods. ToPdfUnits and FromPdfUnits
 * route a MetricUnits value through inches. Every method is a pure calculation with no shared
 * state.
 */
using System;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Utilities.Conversion
{
    public static class MetricConversion
    {
        // PDF unit to dots conversion using font DPI (dots per inch)
        // 1 PDF unit is 1/72 of an inch
        // @see ISO32000. Specification for the Portable Document Format (PDF). ISO 32000-1:2008, First edition
        public const double PdfUnitsPerInch = 72.0;

        // milimeters per inch
        public const double MmPerInch = 25.4;


        /// <summary>
        /// Solves the pixel relation for dpi: 192 pixels spanning 144 points gives 192 × 72 / 144 =
        /// 96 dpi. A points value of zero gives infinity or NaN rather than an exception, since the
        /// arithmetic is in double.
        /// </summary>
        public static double GetDpi(double pixel, double points)
        {
            return pixel * PdfUnitsPerInch / points;
        }

        /// <summary>
        /// Inverse of PointsToPixels: 192 pixels at 96 dpi is 192 × 72 / 96 = 144 points. A dpi of
        /// zero yields infinity or NaN, not an exception.
        /// </summary>
        public static double PixelsToPoints(double pixel, double dpi)
        {
            return pixel * PdfUnitsPerInch / dpi;
        }

        public static double PointsToPixels(double pdfUnits, double dpi)
        {
            // 144 points at 96 dpi is 144 × 96 / 72 = 192 pixels.
            return pdfUnits * dpi / PdfUnitsPerInch;
        }

        public static SizeD PointsToPixels(SizeD sizeD, double dpi)
        {
            return new SizeD(PointsToPixels(sizeD.Width, dpi), PointsToPixels(sizeD.Height, dpi));
        }

        public static PointD PointsToPixels(PointD sizeD, double dpi)
        {
            return new PointD(PointsToPixels(sizeD.X, dpi), PointsToPixels(sizeD.Y, dpi));
        }

        public static RectangleD PointsToPixels(RectangleD rectangleD, double dpi)
        {
            // Position and size are scaled by the same factor, so the rectangle keeps its shape
            // and its origin moves in proportion.
            return new RectangleD(PointsToPixels(rectangleD.X, dpi), PointsToPixels(rectangleD.Y, dpi),
                PointsToPixels(rectangleD.Width, dpi), PointsToPixels(rectangleD.Height, dpi));
        }

        public static RectangleD PixelsToPoints(RectangleD rectangleD, double dpi)
        {
            return new RectangleD(PixelsToPoints(rectangleD.X, dpi), PixelsToPoints(rectangleD.Y, dpi),
                PixelsToPoints(rectangleD.Width, dpi), PixelsToPoints(rectangleD.Height, dpi));
        }

#region System.Drawing-Variant

        /// <summary>
        /// Same formula as the double overload but computed in float, with 72 written as a literal
        /// instead of the constant.
        /// </summary>
        public static float PixelsToPoints(float pixel, float dpi)
        {
            return pixel * 72f / dpi;
        }
        
        public static float PointsToPixels(float pdfUnits, float dpi)
        {
            return pdfUnits * dpi / 72f;
        }

        /// <summary>
        /// Although it sits among the float variants, this overload takes double and calls the
        /// double PixelsToPoints for each side.
        /// </summary>
        public static SizeD PixelsToPoints(SizeD sizeD, double dpi)
        {
            return new SizeD(PixelsToPoints(sizeD.Width, dpi), PixelsToPoints(sizeD.Height, dpi));
        }

        public static System.Drawing.SizeF PointsToPixels(System.Drawing.SizeF sizeF, float dpi)
        {
            return new System.Drawing.SizeF(PointsToPixels(sizeF.Width, dpi), PointsToPixels(sizeF.Height, dpi));
        }

        public static System.Drawing.PointF PointsToPixels(System.Drawing.PointF sizeF, float dpi)
        {
            return new System.Drawing.PointF(PointsToPixels(sizeF.X, dpi), PointsToPixels(sizeF.Y, dpi));
        }

        /// <summary>
        /// Each of the four fields is converted separately with the float overload.
        /// </summary>
        public static System.Drawing.RectangleF PointsToPixels(System.Drawing.RectangleF rectangleF, float dpi)
        {
            return new System.Drawing.RectangleF(PointsToPixels(rectangleF.X, dpi), PointsToPixels(rectangleF.Y, dpi),
                PointsToPixels(rectangleF.Width, dpi), PointsToPixels(rectangleF.Height, dpi));
        }

        public static System.Drawing.RectangleF PixelsToPoints(System.Drawing.RectangleF rectangleF, float dpi)
        {
            return new System.Drawing.RectangleF(PixelsToPoints(rectangleF.X, dpi), PixelsToPoints(rectangleF.Y, dpi),
                PixelsToPoints(rectangleF.Width, dpi), PixelsToPoints(rectangleF.Height, dpi));
        }

#endregion System.Drawing-Variant

        public static double InchToPdfUnit(double inch)
        {
            return inch * PdfUnitsPerInch;
        }

        public static double PdfUnitToInch(double pdfUnit)
        {
            return pdfUnit /PdfUnitsPerInch;
        }

        public static double InchToMm(double inch)
        {
            return inch*MmPerInch;
        }

        public static double MmToInch(double mm)
        {
            return mm/MmPerInch;
        }

        public static double MmToPdfUnit(double mm)
        {
            // Divides by 25.4 before multiplying by 72, so 25.4 mm gives 72 units and 210 mm gives
            // about 595.28.
            return mm/MmPerInch*PdfUnitsPerInch;
        }

        /// <summary>
        /// Points and PdfUnits are returned unchanged, and millimetres go through inches, so 25.4
        /// mm becomes 72. This method takes no dpi, and Pixels, like any value outside the listed
        /// cases, throws NotSupportedException.
        /// </summary>
        public static double ToPdfUnits(double sourceValue, MetricUnits sourceUnit)
        {
            switch (sourceUnit)
            {
                case MetricUnits.PdfUnits:
                case MetricUnits.Points:
                    return sourceValue;
                case MetricUnits.Inches:
                    return InchToPdfUnit(sourceValue);
                case MetricUnits.Millimeters:
                    return InchToPdfUnit(MmToInch(sourceValue));
                case MetricUnits.Pixels:
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Mirror of ToPdfUnits with the same rules: 72 units come back as 1 inch or 25.4 mm, and
        /// Pixels throws.
        /// </summary>
        public static double FromPdfUnits(double pdfUnitValue, MetricUnits destinationUnit)
        {
            switch (destinationUnit)
            {
                case MetricUnits.PdfUnits:
                case MetricUnits.Points:
                    return pdfUnitValue;
                case MetricUnits.Inches:
                    return PdfUnitToInch(pdfUnitValue);
                case MetricUnits.Millimeters:
                    return InchToMm(PdfUnitToInch(pdfUnitValue));
                case MetricUnits.Pixels:
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
