namespace quateza.sdk.pdf.PdfConversion.FileExtensions.TextFileExtensions
{
    public sealed class MdTextFileExtension : AbstractTextFileExtension
    {
        public MdTextFileExtension()
            : base(new[] { FileExtensionEnum.Md }, null)
        {
        }
    }
}
