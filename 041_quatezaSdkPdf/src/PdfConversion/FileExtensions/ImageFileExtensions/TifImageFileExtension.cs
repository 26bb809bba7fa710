namespace quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions
{
    public sealed class TifImageFileExtension : AbstractImageFileExtension
    {
        public TifImageFileExtension()
            : base(new[] { FileExtensionEnum.Tif }, null)
        {
        }
    }
}
