/*
 * Holds the placement, scale, opacity and visibility settings that the watermarker reads. X and Y,
 * in points, are used only when Positioning is Absolute, and the size is a fraction of the page
 * size.
 */
namespace quateza.Sdk.PdfNetUtilities.PdfWatermark
{
    public class PdfWatermarkConfiguration
    {
        public PdfWatermarkPosition Positioning { get; set; }
        public double XInPoints { get; set; }
        public double YInPoints { get; set; }
        public float Opacity { get; set; }
        public float SizeRelativeToPageSize { get; set; }
        public bool IsBackground { get; set; }
        public bool IsVisibleOnPrint { get; set; }
        public bool IsVisibleOnScreen { get; set; }
    }
}
