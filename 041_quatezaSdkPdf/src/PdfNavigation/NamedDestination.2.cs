/*
 * Carries an Id string, a RectangleD position and an integer page number as plain settable data.
 */
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfNavigation
{
    public class NamedDestination
    {
        public string Id { get; set; }

        public RectangleD Position { get; set; }

        public int PageNumber { get; set; }
    }
}
