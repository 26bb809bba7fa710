namespace quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions
{
    public sealed class Jpeg2000ImageFileExtension : AbstractImageFileExtension
    {
        public Jpeg2000ImageFileExtension()
            : base(new[] { FileExtensionEnum.Jp2 }, null)
        {
        }
    }
}
