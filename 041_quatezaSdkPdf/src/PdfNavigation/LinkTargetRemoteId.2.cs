/*
 * Link target that names a bookmark Id inside another document, given by its name.
 */
namespace quateza.Sdk.Pdf.PdfNavigation {
    public class LinkTargetRemoteId : ILinkTargetRemote, ILinkTarget {
        public string RemoteBookmarkId { get; set; }
        public string DocumentName { get; set; }
    }
}
