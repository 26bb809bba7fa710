/*
 * Declares .svg as an image format with no magic number, but always reports it unsupported and
 * ignores the inherited support check.
 */
namespace quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions
{
    public sealed class ScalableVectorGraphicsFileExtension : AbstractImageFileExtension
    {
        public ScalableVectorGraphicsFileExtension()
            : base(new[] { FileExtensionEnum.Svg }, null)
        {
        }

        public override bool IsSupported()
        {
            return false;
        }
    }
}
