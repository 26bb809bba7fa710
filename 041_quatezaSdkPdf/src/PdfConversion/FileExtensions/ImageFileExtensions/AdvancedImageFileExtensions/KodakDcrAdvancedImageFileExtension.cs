namespace quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions.AdvancedImageFileExtensions
{
    public sealed class KodakDcrAdvancedImageFileExtension : AbstractAdvancedImageFileExtension
    {
        public KodakDcrAdvancedImageFileExtension()
            : base(new[] { FileExtensionEnum.Dcr }, null)
        {
        }
    }
}
