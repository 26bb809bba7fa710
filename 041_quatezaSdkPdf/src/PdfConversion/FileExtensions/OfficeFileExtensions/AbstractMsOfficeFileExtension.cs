namespace quateza.sdk.pdf.PdfConversion.FileExtensions.OfficeFileExtensions
{
    /// <summary>
    /// Base of the Microsoft Office formats.
    /// </summary>
    public abstract class AbstractMsOfficeFileExtension : AbstractOfficeFileExtension
    {
        protected AbstractMsOfficeFileExtension(FileExtensionEnum[] fileExtensions, ulong? magicNumber)
            : base(fileExtensions, magicNumber)
        {
        }
    }
}
