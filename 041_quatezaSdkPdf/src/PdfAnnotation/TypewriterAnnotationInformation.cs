namespace quateza.Sdk.Pdf.PdfAnnotation
{
  using quateza.Sdk.Utilities.Types;

  /// <summary>
  /// Is being returned of a SignatureObject query/analysis. Holds information about a typewriter annotation found inside a pdf with a signature.
  /// </summary>
  public class TypewriterAnnotationInformation : AnnotationInformation
  {
    /// <summary>
    /// Gets or sets the text of the typewriter annotation.
    /// </summary>
    /// <value>
    /// The text.
    /// </value>
    public string Text { get; set; }

    /// <summary>
    /// Gets or sets the name of the typewriter annotation.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name { get; set; }
  }
}
