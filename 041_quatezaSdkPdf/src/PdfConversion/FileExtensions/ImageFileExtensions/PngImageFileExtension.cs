namespace quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions
{
    public sealed class PngImageFileExtension : AbstractImageFileExtension
    {
        public PngImageFileExtension()
            : base(new[] { FileExtensionEnum.Png }, null)
        {
        }
    }
}
