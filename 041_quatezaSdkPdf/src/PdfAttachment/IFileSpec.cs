using pdftron.PDF;

namespace quateza.Sdk.Pdf.PdfAttachment
{
    /// <summary>
    /// For the logic of finding all attachments in a PDF document, we search through the embedded files name tree AND the annotations.
    /// Because we want to uniquely identify an element, we generalize.
    /// </summary>
    internal interface IFileSpec
    {
        pdftron.PDF.FileSpec FileSpec { get; set; }
    }

    /// <summary>
    /// PageNumber is one-based; AnnotationIndex is the zero-based position in that page's
    /// annotation array.
    /// </summary>
    internal class FileSpecFromAnnot : IFileSpec
    {
        public FileSpec FileSpec { get; set; }
        public int PageNumber { get; set; }
        public int AnnotationIndex { get; set; }
    }

    /// <summary>
    /// Id is the EmbeddedFiles name tree key.
    /// </summary>
    internal class FileSpecFromNamesDictionary : IFileSpec
    {
        public FileSpec FileSpec { get; set; }
        public string Id { get; set; }
    }
}
