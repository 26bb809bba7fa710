/*
 * Couples a link origin with a link target as two settable properties.
 */
namespace quateza.Sdk.Pdf.PdfNavigation
{
    public class PdfLink
    {
        public LinkOrigin LinkOrigin { get; set; }

        public ILinkTarget LinkTarget { get; set; }
    }
}
