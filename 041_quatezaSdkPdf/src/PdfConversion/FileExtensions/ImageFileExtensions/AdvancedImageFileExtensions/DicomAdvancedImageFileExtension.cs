namespace quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions.AdvancedImageFileExtensions
{
    public sealed class DicomAdvancedImageFileExtension : AbstractAdvancedImageFileExtension
    {
        public DicomAdvancedImageFileExtension()
            : base(new[] { FileExtensionEnum.Dcm }, null)
        {
        }
    }
}
