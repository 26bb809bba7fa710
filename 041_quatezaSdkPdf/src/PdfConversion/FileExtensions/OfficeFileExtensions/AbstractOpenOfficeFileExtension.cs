/*
 * Base for OpenOffice formats that overrides the office defaults: both written-file flags are
 * false and the format is always reported unsupported, so subclasses stay inactive unless they
 * override IsSupported again.
 */
using System.Collections.Generic;

namespace quateza.sdk.pdf.PdfConversion.FileExtensions.OfficeFileExtensions
{
    public abstract class AbstractOpenOfficeFileExtension : AbstractOfficeFileExtension
    {
        protected AbstractOpenOfficeFileExtension(FileExtensionEnum[] fileExtensions, ulong? magicNumber)
            : base(fileExtensions, magicNumber)
        {
        }

        public override KeyValuePair<bool, bool> ConvertWrittenFile()
        {
            return new KeyValuePair<bool, bool>(
                false,
                false
            );
        }

        public override bool IsSupported()
        {
            return false;
        }
    }
}
