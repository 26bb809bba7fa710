/*
 * Where a link starts: its rectangle and its page number.
 */
using quateza.Sdk.Utilities.Types;
namespace quateza.Sdk.Pdf.PdfNavigation {
    public class LinkOrigin {
        public RectangleD Position { get; set; }
        public int PageNumber { get; set; }
    }
}
