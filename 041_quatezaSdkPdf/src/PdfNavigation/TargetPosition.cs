/*
 * Holds a destination's page number with optional edges and zoom; unset values stay null rather
 * than zero.
 */
namespace quateza.Sdk.Pdf.PdfNavigation
{
    public class TargetPosition
    {
        public int PageNumber { get; set; }
        public float? Top { get; set; }

        public float? Bottom { get; set; }

        public float? Left { get; set; }

        public float? Right { get; set; }

        public float? Zoom { get; set; }
    }
}
