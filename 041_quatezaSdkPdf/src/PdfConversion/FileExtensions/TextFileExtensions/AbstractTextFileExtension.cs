namespace quateza.sdk.pdf.PdfConversion.FileExtensions.TextFileExtensions
{
    /// <summary>
    /// Base of the plain and rich text formats.
    /// </summary>
    public abstract class AbstractTextFileExtension : AbstractFileExtension
    {
        protected AbstractTextFileExtension(FileExtensionEnum[] fileExtensions, ulong? magicNumber)
            : base(fileExtensions, magicNumber)
        {
        }
    }
}
