namespace quateza.sdk.pdf.PdfConversion.FileExtensions.OfficeFileExtensions
{
    public sealed class MsExcelFileExtension : AbstractMsOfficeFileExtension
    {
        public MsExcelFileExtension()
            : base(new[] { FileExtensionEnum.Xlsx }, null)
        {
        }
    }
}
