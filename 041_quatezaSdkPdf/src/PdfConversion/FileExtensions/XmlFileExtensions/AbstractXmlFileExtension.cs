namespace quateza.sdk.pdf.PdfConversion.FileExtensions.XmlFileExtensions
{
    /// <summary>
    /// Base of the XML based formats.
    /// </summary>
    public abstract class AbstractXmlFileExtension : AbstractFileExtension
    {
        protected AbstractXmlFileExtension(FileExtensionEnum[] fileExtensions, ulong? magicNumber)
            : base(fileExtensions, magicNumber)
        {
        }
    }
}
