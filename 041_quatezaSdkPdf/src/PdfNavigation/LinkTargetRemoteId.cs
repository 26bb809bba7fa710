/*
 * Target of a link to a destination, by name, in another file.
 */
namespace quateza.Sdk.Pdf.PdfNavigation
{
    public class LinkTargetRemoteId : ILinkTargetRemote, ILinkTarget
    {
        #region Properties

        public string RemoteBookmarkId { get; set; }

        public string DocumentName { get; set; }

        #endregion
    }
}
