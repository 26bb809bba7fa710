/*
 * Declares .rtf as a text format with no magic number and sets both written-file flags true, but
 * reports it unsupported in every case, bypassing whatever the text base would decide.
 */
using System.Collections.Generic;

namespace quateza.sdk.pdf.PdfConversion.FileExtensions.TextFileExtensions
{
    public sealed class RichTextFormatFileExtension : AbstractTextFileExtension
    {
        public RichTextFormatFileExtension()
            : base(new[] { FileExtensionEnum.Rtf }, null)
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
            return false;
        }
    }
}
