namespace quateza.sdk.pdf.PdfConversion.FileExtensions.OfficeFileExtensions
{
    public sealed class MsWordLegacyFileExtension : AbstractMsOfficeFileExtension
    {
        public MsWordLegacyFileExtension()
            : base(new[] { FileExtensionEnum.Doc }, null)
        {
        }
    }
}
