/*
 * Handles legacy .xls files. Unlike the office base, it returns (true, false), setting only the
 * first written-file flag, and it keeps the inherited support check.
 */
using System.Collections.Generic;

namespace quateza.sdk.pdf.PdfConversion.FileExtensions.OfficeFileExtensions
{
    public sealed class MsExcelLegacyFileExtension : AbstractMsOfficeFileExtension
    {
        public MsExcelLegacyFileExtension()
            : base(new[] { FileExtensionEnum.Xls }, null)
        {
        }

        public override KeyValuePair<bool, bool> ConvertWrittenFile()
        {
            return new KeyValuePair<bool, bool>(
                true,
                false
            );
        }
    }
}
