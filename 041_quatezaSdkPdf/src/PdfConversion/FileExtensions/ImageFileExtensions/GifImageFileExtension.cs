namespace quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions
{
    public sealed class GifImageFileExtension : AbstractImageFileExtension
    {
        public GifImageFileExtension()
            : base(new[] { FileExtensionEnum.Gif }, null)
        {
        }
    }
}
