namespace quateza.Sdk.Pdf.PdfSignature
{
  /// <summary>
  /// Contains information required for a call to <see cref="SignatureFinalization.FinalizeSignature(SignatureFinalizationConfigurationCms)"/>
  /// that has been returned by the client-side.
  /// </summary>
  public class SignatureFinalizationConfigurationCms : SignaturePreparationResultCms
  {
    /// <summary>
    /// Holds DER-encoded CMS bytes. Finalization timestamps a local copy of the reference and
    /// leaves this property as it was.
    /// </summary>
    private byte[] cms;

    /// <summary>
    /// Creates a new instance of this class.
    /// </summary>
    /// <param name="signaturePreparationResult">Details about the prepared PDF document, details are taken from here.</param>
    public SignatureFinalizationConfigurationCms(SignatureSerializationData signaturePreparationResult)
      : base(signaturePreparationResult)
    {
    }

    /// <summary>
    /// Gets or sets the CMS to embed as PDF signature.
    /// </summary>
    public byte[] Cms
    {
      get { return this.cms; }
      set { this.cms = value; }
    }
  }
}
