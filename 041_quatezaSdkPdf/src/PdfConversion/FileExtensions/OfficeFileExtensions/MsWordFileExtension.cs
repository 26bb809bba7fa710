namespace quateza.sdk.pdf.PdfConversion.FileExtensions.OfficeFileExtensions
{
    public sealed class MsWordFileExtension : AbstractMsOfficeFileExtension
    {
        public MsWordFileExtension()
            : base(new[] { FileExtensionEnum.Docx }, null)
        {
        }
    }
}
