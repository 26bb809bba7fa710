/*
 * Nine grid placements plus Absolute, numbered 0 to 9; the numbers do not follow a simple
 * row-by-row order.
 */
namespace quateza.Sdk.Pdf.PdfWatermark
{
    public enum PdfWatermarkPosition
    {
        Center = 0,
        LowerLeft = 1,
        CenterLeft = 2,
        UpperLeft = 3,
        LowerCenter = 4,
        UpperCenter = 5,
        LowerRight = 6,
        CenterRight = 7,
        UpperRight = 8,
        Absolute = 9,
    }
}
