namespace quateza.sdk.pdf.PdfConversion.FileExtensions.CadFileExtensions
{
    public sealed class DxfCadFileExtension : AbstractCadFileExtension
    {
        public DxfCadFileExtension()
            : base(new[] { FileExtensionEnum.Dxf }, null)
        {
        }
    }
}
