/*
 * Pairs a hash-preparation result with the signature computed over its hash, as the input for
 * finishing a hash-based signature.
 */
namespace quateza.Sdk.Pdf.PdfSignature
{
  public class SignatureFinalizationConfigurationHash : SignaturePreparationResultHash
  {
    /// <summary>
    /// signature of the hashvalue of the configured PDF document
    /// </summary>
    public byte[] Signature { get; set; }

    /// <summary>
    /// Passes the source to the base constructor and then copies six of its properties. These are
    /// plain assignments, so reference-typed values are shared with the source rather than cloned.
    /// Signature stays null until it is set.
    /// </summary>
    public SignatureFinalizationConfigurationHash(SignaturePreparationResultHash signaturePreparationResultHash)
      : base(signaturePreparationResultHash)
    {
      Hash = signaturePreparationResultHash.Hash;
      PreparedCms = signaturePreparationResultHash.PreparedCms;
      HashAlgorithm = signaturePreparationResultHash.HashAlgorithm;
      SigningCertificate = signaturePreparationResultHash.SigningCertificate;
      CertificateChain = signaturePreparationResultHash.CertificateChain;
      PreparedDocument = signaturePreparationResultHash.PreparedDocument;
    }
  }
}
