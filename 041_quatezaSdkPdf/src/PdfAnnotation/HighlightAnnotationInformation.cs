namespace quateza.Sdk.Pdf.PdfAnnotation
{
  /// <summary>
  /// Holds information about high light annotations inside a pdf file.
  /// </summary>
  public class HighlightAnnotationInformation : TypewriterAnnotationInformation
  {
    /// <summary>
    /// The title of the highlight annotation.
    /// </summary>
    public string Title { get; set; }
  }
}
