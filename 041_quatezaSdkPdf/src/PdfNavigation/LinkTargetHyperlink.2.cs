/*
 * Link target that points to a URI.
 */
namespace quateza.Sdk.Pdf.PdfNavigation {
    public class LinkTargetHyperlink : ILinkTarget {
        public string Uri { get; set; }
    }
}
