namespace quateza.sdk.pdf.PdfConversion.FileExtensions.CadFileExtensions
{
    public sealed class DgnCadFileExtension : AbstractCadFileExtension
    {
        public DgnCadFileExtension()
            : base(new[] { FileExtensionEnum.Dgn }, null)
        {
        }
    }
}
