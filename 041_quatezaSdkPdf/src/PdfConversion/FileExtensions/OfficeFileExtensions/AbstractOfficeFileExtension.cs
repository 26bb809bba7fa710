/*
 * Base for office formats: both written-file flags are true and conversion uses OfficeToPDFOptions
 * in place of the generic options.
 */
using System.Collections.Generic;
using pdftron.PDF;
using quateza.Sdk.Pdf.PdfConversion;

namespace quateza.sdk.pdf.PdfConversion.FileExtensions.OfficeFileExtensions
{
    public abstract class AbstractOfficeFileExtension : AbstractFileExtension
    {
        protected AbstractOfficeFileExtension(FileExtensionEnum[] fileExtensions, ulong? magicNumber)
            : base(fileExtensions, magicNumber)
        {
        }

        public override KeyValuePair<bool, bool> ConvertWrittenFile()
        {
            return new KeyValuePair<bool, bool>(
                true,
                true
            );
        }

        public override OptionsBase GetConversionOptions()
        {
            // Like the base options, these block external media downloads; they also render
            // document comments as PDF annotations and carry bookmarks into the output.
            var options = new OfficeToPDFOptions();
            options.SetEnableExternalMediaDownloads(false);
            options.SetDisplayComments(OfficeToPDFOptions.DisplayComments.e_annotations);
            options.SetIncludeBookmarks(true);
            return options;
        }
    }
}
