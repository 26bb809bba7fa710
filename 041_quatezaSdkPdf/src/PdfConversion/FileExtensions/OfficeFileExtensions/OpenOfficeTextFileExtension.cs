namespace quateza.sdk.pdf.PdfConversion.FileExtensions.OfficeFileExtensions
{
    public sealed class OpenOfficeTextFileExtension : AbstractOpenOfficeFileExtension
    {
        public OpenOfficeTextFileExtension()
            : base(new[] { FileExtensionEnum.Odt }, null)
        {
        }
    }
}
