/*
 * Plain holder for one attachment's name, bytes and description, filled when attachments are read
 * back.
 */
namespace quateza.Sdk.Pdf.PdfAttachment
{
    public class PdfAttachmentInformation
    {

        /// <summary>
        /// Null when the file spec has neither a UF nor an F entry.
        /// </summary>
        public string Name { get; set; }

        public byte[] Data { get; set; }

        /// <summary>
        /// Null when the file spec has no Desc entry.
        /// </summary>
        public string Description { get; set; }
    }
}
