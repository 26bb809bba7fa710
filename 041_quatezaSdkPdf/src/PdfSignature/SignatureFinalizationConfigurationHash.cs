namespace quateza.Sdk.Pdf.PdfSignature
{
  /// <summary>
  /// Contains all data required for a call to <see cref="SignatureFinalization.FinalizeSignature(SignatureFinalizationConfigurationHash)"/>.
  /// </summary>
  public class SignatureFinalizationConfigurationHash : SignaturePreparationResultHash
  {
    /// <summary>
    /// The raw signature value that the external signer places into the prepared CMS. It must be
    /// set before finalization.
    /// </summary>
    private byte[] signature;

    /// <summary>
    /// Creates a new instance of this class.
    /// </summary>
    /// <param name="signaturePreparationResultHash">Details about the prepared PDF document, details are taken from here.</param>
    public SignatureFinalizationConfigurationHash(Pdf.PdfSignature.SignaturePreparationResultHash signaturePreparationResultHash)
      : base((SignatureSerializationData)signaturePreparationResultHash)
    {
      // The base constructor receives only the serialization data, so the hash-specific values are
      // copied one by one here. Signature is left unset.
      this.Hash = signaturePreparationResultHash.Hash;
      this.PreparedCms = signaturePreparationResultHash.PreparedCms;
      this.HashAlgorithm = signaturePreparationResultHash.HashAlgorithm;
      this.SigningCertificate = signaturePreparationResultHash.SigningCertificate;
      this.CertificateChain = signaturePreparationResultHash.CertificateChain;
      this.PreparedDocument = signaturePreparationResultHash.PreparedDocument;
    }

    /// <summary>
    /// Gets or sets the PKCS#7 signature.
    /// </summary>
    public byte[] Signature
    {
      get { return this.signature; }
      set { this.signature = value; }
    }
  }
}
