namespace quateza.sdk.pdf.PdfConversion.FileExtensions.CadFileExtensions
{
    public sealed class DwgCadFileExtension : AbstractCadFileExtension
    {
        public DwgCadFileExtension()
            : base(new[] { FileExtensionEnum.Dwg }, null)
        {
        }
    }
}
