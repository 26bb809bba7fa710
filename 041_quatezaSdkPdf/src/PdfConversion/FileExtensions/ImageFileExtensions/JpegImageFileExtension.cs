namespace quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions
{
    public sealed class JpegImageFileExtension : AbstractImageFileExtension
    {
        public JpegImageFileExtension()
            : base(new[] { FileExtensionEnum.Jpeg, FileExtensionEnum.Jpg }, null)
        {
        }
    }
}
