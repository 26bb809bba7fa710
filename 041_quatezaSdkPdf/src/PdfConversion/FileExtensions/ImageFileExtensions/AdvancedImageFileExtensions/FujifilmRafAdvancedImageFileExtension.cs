namespace quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions.AdvancedImageFileExtensions
{
    public sealed class FujifilmRafAdvancedImageFileExtension : AbstractAdvancedImageFileExtension
    {
        public FujifilmRafAdvancedImageFileExtension()
            : base(new[] { FileExtensionEnum.Raf }, null)
        {
        }
    }
}
