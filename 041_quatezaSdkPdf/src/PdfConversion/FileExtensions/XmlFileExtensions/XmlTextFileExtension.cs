namespace quateza.sdk.pdf.PdfConversion.FileExtensions.XmlFileExtensions
{
    public sealed class XmlTextFileExtension : AbstractXmlFileExtension
    {
        public XmlTextFileExtension()
            : base(new[] { FileExtensionEnum.Xml }, null)
        {
        }
    }
}
