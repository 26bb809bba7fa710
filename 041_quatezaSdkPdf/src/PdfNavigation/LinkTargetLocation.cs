/*
 * Target of a link to a spot in the same document, with an optional id.
 */
namespace quateza.Sdk.Pdf.PdfNavigation
{
    public class LinkTargetLocation : ILinkTarget, ILinkLocation
    {
        #region Properties

        public string Id { get; set; }

        public TargetPosition TargetPosition { get; set; }
        #endregion
    }
}
