/*
 * Pairs a target position with a document name for remote link targets.
 */
namespace quateza.Sdk.Pdf.PdfNavigation
{
    public class LinkTargetRemoteLocation : ILinkTargetRemote
    {
        public TargetPosition TargetPosition { get; set; }

        public string DocumentName { get; set; }
    }
}
