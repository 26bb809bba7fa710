namespace quateza.sdk.pdf.PdfConversion.FileExtensions.XmlFileExtensions
{
    public sealed class XodPaperSpecificationFileExtension : AbstractPaperSpecificationFileExtension
    {
        public XodPaperSpecificationFileExtension()
            : base(new[] { FileExtensionEnum.Xod }, null)
        {
        }
    }
}
