namespace quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions
{
    /// <summary>
    /// Base of the raster and vector image formats.
    /// </summary>
    public abstract class AbstractImageFileExtension : AbstractFileExtension
    {
        protected AbstractImageFileExtension(FileExtensionEnum[] fileExtensions, ulong? magicNumber)
            : base(fileExtensions, magicNumber)
        {
        }
    }
}
