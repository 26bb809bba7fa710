namespace quateza.sdk.pdf.PdfConversion.FileExtensions.OfficeFileExtensions
{
    public sealed class MsPowerPointLegacyFileExtension : AbstractMsOfficeFileExtension
    {
        public MsPowerPointLegacyFileExtension()
            : base(new[] { FileExtensionEnum.Ppt }, null)
        {
        }
    }
}
