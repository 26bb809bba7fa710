using quateza.Sdk.Utilities;

namespace quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions
{
    public sealed class MicrosoftHdPhotoImageFileExtension : AbstractImageFileExtension
    {
        /// <summary>
        /// Supported only where the base check passes and the platform is Windows NT.
        /// </summary>
        public override bool IsSupported()
        {
            if (base.IsSupported())
                return SystemInfo.IsWindowsNt();
            return false;
        }
    }
}
