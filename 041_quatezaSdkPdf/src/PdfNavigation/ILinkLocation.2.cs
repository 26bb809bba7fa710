/*
 * A link location carries a settable target position, and a remote link target adds a document
 * name.
 */
namespace quateza.Sdk.Pdf.PdfNavigation
{
    public interface ILinkLocation
    {
        TargetPosition TargetPosition { get; set; }
    }

    public interface ILinkTargetRemote : ILinkTarget
    {
        string DocumentName { get; set; }
    }
}
