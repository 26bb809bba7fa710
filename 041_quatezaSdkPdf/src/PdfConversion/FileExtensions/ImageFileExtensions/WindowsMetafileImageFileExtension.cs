/*
 * Handles .wmf images with no magic number in the same way as the .emf handler: both written-file
 * flags are true, and the format is supported only when the inherited check passes on Windows NT.
 */
using System.Collections.Generic;
using quateza.Sdk.Utilities;

namespace quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions
{
    public sealed class WindowsMetafileImageFileExtension : AbstractImageFileExtension
    {
        public WindowsMetafileImageFileExtension()
            : base(new[] { FileExtensionEnum.Wmf }, null)
        {
        }

        public override KeyValuePair<bool, bool> ConvertWrittenFile()
        {
            return new KeyValuePair<bool, bool>(
                true,
                true
            );
        }

        public override bool IsSupported()
        {
            if (base.IsSupported())
                return SystemInfo.IsWindowsNt();
            return false;
        }
    }
}
