namespace quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions
{
    public sealed class BmpImageFileExtension : AbstractImageFileExtension
    {
        public BmpImageFileExtension()
            : base(new[] { FileExtensionEnum.Bmp }, null)
        {
        }
    }
}
