/*
 * Declares .pub as a Microsoft Office format with both written-file flags true, but always reports
 * it unsupported without consulting the inherited check; IsOfficeFileExtension still counts Pub as
 * an office value.
 */
using System.Collections.Generic;

namespace quateza.sdk.pdf.PdfConversion.FileExtensions.OfficeFileExtensions
{
    public sealed class MsPublisherFileExtension : AbstractMsOfficeFileExtension
    {
        public MsPublisherFileExtension()
            : base(new[] { FileExtensionEnum.Pub }, null)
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
