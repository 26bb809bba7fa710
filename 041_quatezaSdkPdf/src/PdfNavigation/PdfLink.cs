/*
 * Pairs a link's position on its page with where it leads.
 */
namespace quateza.Sdk.Pdf.PdfNavigation
{
    public class PdfLink
    {
        public LinkOrigin LinkOrigin { get; set; }
        public ILinkTarget LinkTarget { get; set; }
    }
}
