namespace quateza.Sdk.Pdf.PdfSignature
{
  /// <summary>
  /// Prepared CMS state plus the finished CMS to embed into the signature field.
  /// </summary>
  public class SignatureFinalizationConfigurationCms : SignaturePreparationResultCms
  {
    /// <summary>
    /// CMS-signature data to embed into the PDF at the signature field.
    /// </summary>
    public byte[] Cms { get; set; }
  }
}
