namespace quateza.sdk.pdf.PdfConversion.FileExtensions.OfficeFileExtensions
{
    public sealed class OpenOfficeSheetsFileExtension : AbstractOpenOfficeFileExtension
    {
        public OpenOfficeSheetsFileExtension()
            : base(new[] { FileExtensionEnum.Ods }, null)
        {
        }
    }
}
