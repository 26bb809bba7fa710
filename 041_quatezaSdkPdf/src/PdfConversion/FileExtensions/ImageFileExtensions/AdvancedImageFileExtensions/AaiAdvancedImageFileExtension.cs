namespace quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions.AdvancedImageFileExtensions
{
    public sealed class AaiAdvancedImageFileExtension : AbstractAdvancedImageFileExtension
    {
        public AaiAdvancedImageFileExtension()
            : base(new[] { FileExtensionEnum.Aai }, null)
        {
        }
    }
}
