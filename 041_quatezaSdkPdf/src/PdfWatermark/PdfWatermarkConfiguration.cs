/*
 * Holds the settings for a watermark stamp; the defaults give a centered, fully opaque stamp
 * scaled to 0.7 of the page, drawn in the foreground and visible on screen and in print.
 */
namespace quateza.Sdk.Pdf.PdfWatermark
{
    public class PdfWatermarkConfiguration
    {
        #region Constructors

        public PdfWatermarkConfiguration()
        {
            Positioning = PdfWatermarkPosition.Center;
            XInPoints = 0;
            YInPoints = 0;
            Opacity = 1.0f;
            SizeRelativeToPageSize = 0.7f;
            IsBackground = false;
            IsVisibleOnPrint = true;
            IsVisibleOnScreen = true;
        }

        #endregion

        #region Properties

        public PdfWatermarkPosition Positioning { get; set; }

        /// <summary>
        /// PdfWatermarker reads this only when Positioning is Absolute, as the offset from the
        /// page's lower-left corner; the other positions ignore it.
        /// </summary>
        public double XInPoints { get; set; }

        public double YInPoints { get; set; }

        public float Opacity { get; set; }

        public float SizeRelativeToPageSize { get; set; }

        public bool IsBackground { get; set; }

        public bool IsVisibleOnPrint { get; set; }

        public bool IsVisibleOnScreen { get; set; }

        #endregion
    }
}
