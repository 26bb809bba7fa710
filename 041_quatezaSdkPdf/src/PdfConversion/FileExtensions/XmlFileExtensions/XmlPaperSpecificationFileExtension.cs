namespace quateza.sdk.pdf.PdfConversion.FileExtensions.XmlFileExtensions
{
    public sealed class XmlPaperSpecificationFileExtension : AbstractPaperSpecificationFileExtension
    {
        public XmlPaperSpecificationFileExtension()
            : base(new[] { FileExtensionEnum.Xps }, null)
        {
        }
    }
}
