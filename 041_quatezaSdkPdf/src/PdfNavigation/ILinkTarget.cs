namespace quateza.Sdk.Pdf.PdfNavigation
{
    /// <summary>
    /// What a <see cref="PdfLink"/> points to: a hyperlink, a location in this document or a
    /// remote document.
    /// </summary>
    public interface ILinkTarget
    {
    }
}
