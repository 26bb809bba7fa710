/*
 * Lets implementers expose the pdftron FileSpec object they hold.
 */
namespace quateza.Sdk.Pdf.PdfAttachment
{
    internal interface IFileSpec
    {
        pdftron.PDF.FileSpec FileSpec { get; }
    }
}
