/*
 * One handler covers both .hdp and .jxr, so ToFileExtension maps either value to it; support needs
 * the inherited image check plus Windows NT.
 */
using quateza.Sdk.Utilities;

namespace quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions
{
    public sealed class MicrosoftHdPhotoImageFileExtension : AbstractImageFileExtension
    {
        public MicrosoftHdPhotoImageFileExtension()
            : base(new[] { FileExtensionEnum.Hdp, FileExtensionEnum.Jxr }, null)
        {
        }

        public override bool IsSupported()
        {
            if (base.IsSupported())
                return SystemInfo.IsWindowsNt();
            return false;
        }
    }
}
