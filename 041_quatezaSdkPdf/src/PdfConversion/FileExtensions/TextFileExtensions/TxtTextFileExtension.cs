namespace quateza.sdk.pdf.PdfConversion.FileExtensions.TextFileExtensions
{
    public sealed class TxtTextFileExtension : AbstractTextFileExtension
    {
        public TxtTextFileExtension()
            : base(new[] { FileExtensionEnum.Txt }, null)
        {
        }
    }
}
