/*
 * Holds a page number plus nullable edges and zoom; ReadTargetPosition leaves null whatever the
 * destination array does not supply.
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
