namespace quateza.sdk.pdf.PdfConversion.FileExtensions.CadFileExtensions
{
    public sealed class DwfCadFileExtension : AbstractCadFileExtension
    {
        public DwfCadFileExtension()
            : base(new[] { FileExtensionEnum.Dwf }, null)
        {
        }
    }
}
