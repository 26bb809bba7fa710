/*
 * Link target that points to a location by Id, with a target position.
 */
namespace quateza.Sdk.Pdf.PdfNavigation {
    public class LinkTargetLocation : ILinkTarget, ILinkLocation {
        public string Id { get; set; }
        public TargetPosition TargetPosition { get; set; }
    }
}
