namespace quateza.sdk.pdf.PdfConversion.FileExtensions.OfficeFileExtensions
{
    public sealed class OpenOfficePresentationFileExtension : AbstractOpenOfficeFileExtension
    {
        public OpenOfficePresentationFileExtension()
            : base(new[] { FileExtensionEnum.Odp }, null)
        {
        }
    }
}
