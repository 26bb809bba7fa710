/*
 * Gives a link location a readable and writable TargetPosition.
 */
namespace quateza.Sdk.Pdf.PdfNavigation
{
    public interface ILinkLocation
    {
        TargetPosition TargetPosition { get; set; }
    }
}
