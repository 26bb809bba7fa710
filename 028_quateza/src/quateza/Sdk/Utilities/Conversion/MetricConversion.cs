/*
 * Converts lengths between pixels, points, inches and millimetres, and treats a PDF unit and a
 * point as the same 1/72 inch. The scalar methods hold the formulas. Each SizeD, PointD,
 * RectangleD and System.Drawing overload converts every component separately with the same dpi, so
 * an origin and its extent scale together. Pixel conversions need a dpi argument. ToPdfUnits and
 * FromPdfUnits handle only the fixed-ratio units, routing millimetres through inches, and reject
 * pixels.
 */
using System;
using System.Drawing;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Utilities.Conversion
{
    public static class MetricConversion
    {
        public const double PdfUnitsPerInch = 72d;
        public const double MmPerInch = 25.4d;

        /// <summary>
        /// Recovers the resolution from a length known in both units: 150 pixels spanning 72 points
        /// gives 150 * 72 / 72 = 150 dpi. A points value of zero gives infinity or NaN rather than
        /// an exception.
        /// </summary>
        public static double GetDpi(double pixel, double points)
        {
            return pixel * PdfUnitsPerInch / points;
        }

        /// <summary>
        /// Example: 300 pixels at 150 dpi is 300 * 72 / 150 = 144 points. The dpi must be nonzero,
        /// because double division by zero returns infinity or NaN instead of throwing.
        /// </summary>
        public static double PixelsToPoints(double pixel, double dpi)
        {
            return pixel * PdfUnitsPerInch / dpi;
        }

        /// <summary>
        /// Inverse of PixelsToPoints: 72 points at 300 dpi is 72 * 300 / 72 = 300 pixels.
        /// </summary>
        public static double PointsToPixels(double pdfUnits, double dpi)
        {
            return (pdfUnits * dpi) / PdfUnitsPerInch;
        }

        public static SizeD PointsToPixels(SizeD sizeD, double dpi)
        {
            return new SizeD(PointsToPixels(sizeD.Width, dpi), PointsToPixels(sizeD.Height, dpi));
        }

        public static PointD PointsToPixels(PointD sizeD, double dpi)
        {
            return new PointD(PointsToPixels(sizeD.X, dpi), PointsToPixels(sizeD.Y, dpi));
        }

        /// <summary>
        /// X, Y, Width and Height all use the same factor, so at 144 dpi a rectangle at (36, 36)
        /// sized 72 by 72 becomes (72, 72) sized 144 by 144.
        /// </summary>
        public static RectangleD PointsToPixels(RectangleD rectangleD, double dpi)
        {
            return new RectangleD(PointsToPixels(rectangleD.X, dpi), PointsToPixels(rectangleD.Y, dpi),
                PointsToPixels(rectangleD.Width, dpi), PointsToPixels(rectangleD.Height, dpi));
        }

        public static RectangleD PixelsToPoints(RectangleD rectangleD, double dpi)
        {
            return new RectangleD(PixelsToPoints(rectangleD.X, dpi), PixelsToPoints(rectangleD.Y, dpi),
                PixelsToPoints(rectangleD.Width, dpi), PixelsToPoints(rectangleD.Height, dpi));
        }

        /// <summary>
        /// Single-precision copies of the double formulas, used by the System.Drawing float
        /// overloads below, so their results carry float rounding.
        /// </summary>
        public static float PixelsToPoints(float pixel, float dpi)
        {
            return pixel * 72f / dpi;
        }

        public static float PointsToPixels(float pdfUnits, float dpi)
        {
            return pdfUnits * dpi / 72f;
        }

        public static SizeD PixelsToPoints(SizeD sizeD, double dpi)
        {
            return new SizeD(PixelsToPoints(sizeD.Width, dpi), PixelsToPoints(sizeD.Height, dpi));
        }

        public static SizeF PointsToPixels(SizeF sizeF, float dpi)
        {
            return new SizeF(PointsToPixels(sizeF.Width, dpi), PointsToPixels(sizeF.Height, dpi));
        }

        public static PointF PointsToPixels(PointF sizeF, float dpi)
        {
            return new PointF(PointsToPixels(sizeF.X, dpi), PointsToPixels(sizeF.Y, dpi));
        }

        public static RectangleF PointsToPixels(RectangleF rectangleF, float dpi)
        {
            return new RectangleF(PointsToPixels(rectangleF.X, dpi), PointsToPixels(rectangleF.Y, dpi),
                PointsToPixels(rectangleF.Width, dpi), PointsToPixels(rectangleF.Height, dpi));
        }

        public static RectangleF PixelsToPoints(RectangleF rectangleF, float dpi)
        {
            return new RectangleF(PixelsToPoints(rectangleF.X, dpi), PixelsToPoints(rectangleF.Y, dpi),
                PixelsToPoints(rectangleF.Width, dpi), PixelsToPoints(rectangleF.Height, dpi));
        }

        public static double InchToPdfUnit(double inch)
        {
            return inch * PdfUnitsPerInch;
        }

        public static double PdfUnitToInch(double pdfUnit)
        {
            return pdfUnit / PdfUnitsPerInch;
        }

        public static double InchToMm(double inch)
        {
            return inch * MmPerInch;
        }

        public static double MmToInch(double mm)
        {
            return mm / MmPerInch;
        }

        /// <summary>
        /// Example: 25.4 mm is 1 inch and so 72 PDF units, while 10 mm is about 28.35.
        /// </summary>
        public static double MmToPdfUnit(double mm)
        {
            return mm / MmPerInch * PdfUnitsPerInch;
        }

        /// <summary>
        /// Points and PdfUnits return the input unchanged, and millimetres go through inches, so 10
        /// mm becomes 10 / 25.4 * 72, about 28.35.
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
                // Pixels and any value outside the listed cases throw NotSupportedException, since
                // no dpi is passed here; pixel conversions go through the dpi overloads.
                case MetricUnits.Pixels:
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Mirror of ToPdfUnits: 72 PDF units give 1 inch, or 25.4 mm.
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
