/*
 * Declares .jpc as an image format with no magic number, but always reports it unsupported and
 * skips the inherited check.
 */
namespace quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions
{
    public sealed class JpegCodeStreamImageFileExtension : AbstractImageFileExtension
    {
        public JpegCodeStreamImageFileExtension()
            : base(new[] { FileExtensionEnum.Jpc }, null)
        {
        }

        public override bool IsSupported()
        {
            return false;
        }
    }
}
