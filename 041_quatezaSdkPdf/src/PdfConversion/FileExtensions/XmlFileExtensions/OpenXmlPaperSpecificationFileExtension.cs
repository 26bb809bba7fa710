namespace quateza.sdk.pdf.PdfConversion.FileExtensions.XmlFileExtensions
{
    public sealed class OpenXmlPaperSpecificationFileExtension : AbstractPaperSpecificationFileExtension
    {
        public OpenXmlPaperSpecificationFileExtension()
            : base(new[] { FileExtensionEnum.Oxps }, null)
        {
        }
    }
}
