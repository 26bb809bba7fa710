/*
 * Base for XML-based paper specification formats: both written-file flags are true, and the format
 * is supported only when the XML base check passes and XPS conversion is switched on globally.
 */
using System.Collections.Generic;
using quateza.Sdk.Pdf.PdfConversion;

namespace quateza.sdk.pdf.PdfConversion.FileExtensions.XmlFileExtensions
{
    public class AbstractPaperSpecificationFileExtension : AbstractXmlFileExtension
    {
        protected AbstractPaperSpecificationFileExtension(FileExtensionEnum[] fileExtensions, ulong? magicNumber)
            : base(fileExtensions, magicNumber)
        {
        }

        public override KeyValuePair<bool,bool> ConvertWrittenFile()
        {
            return new KeyValuePair<bool,bool>(
                true,
                true
            );
        }

        public override bool IsSupported()
        {
            // Support depends on the XPS switch in DocumentConversion, not on a switch of its own.
            if (base.IsSupported())
                return DocumentConversion.XpsConversionEnabled;
            return false;
        }
    }
}
