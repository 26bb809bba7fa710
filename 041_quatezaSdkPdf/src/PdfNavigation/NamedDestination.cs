using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfNavigation
{
    /// <summary>
    /// A named jump target of the document.
    /// </summary>
    public class NamedDestination
    {
        /// <summary>
        /// Name of the destination
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Top left point of the named destination
        /// </summary>
        public RectangleD Position { get; set; }

        /// <summary>
        /// Page number of the destination
        /// </summary>
        public int PageNumber { get; set; }
    }
}
