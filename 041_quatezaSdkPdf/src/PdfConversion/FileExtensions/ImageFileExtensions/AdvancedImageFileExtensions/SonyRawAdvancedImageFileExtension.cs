namespace quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions.AdvancedImageFileExtensions
{
    public sealed class SonyRawAdvancedImageFileExtension : AbstractAdvancedImageFileExtension
    {
        public SonyRawAdvancedImageFileExtension()
            : base(new[] { FileExtensionEnum.Arw }, null)
        {
        }
    }
}
