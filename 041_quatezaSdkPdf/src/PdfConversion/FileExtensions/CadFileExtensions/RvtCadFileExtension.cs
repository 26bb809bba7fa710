/*
 * Registers .rvt as a CAD format with no magic number, and adds a Windows NT requirement to the
 * inherited CAD support checks.
 */
using quateza.Sdk.Utilities;

namespace quateza.sdk.pdf.PdfConversion.FileExtensions.CadFileExtensions
{
    public sealed class RvtCadFileExtension : AbstractCadFileExtension
    {
        public RvtCadFileExtension()
            : base(new[] { FileExtensionEnum.Rvt }, null)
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
