namespace quateza.sdk.pdf.PdfConversion.FileExtensions.OfficeFileExtensions
{
    public sealed class MsPowerPointFileExtension : AbstractMsOfficeFileExtension
    {
        public MsPowerPointFileExtension()
            : base(new[] { FileExtensionEnum.Pptx }, null)
        {
        }
    }
}
