using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Crypto.Utilities.Digests;

namespace quateza.Sdk.Pdf.PdfSignature
{
  /// <summary>
  /// Provides the base for <see cref="SignatureCryptographicDataCertificate"/> and <see cref="SignatureCryptographicDataCertificateStore"/>.
  /// </summary>
  public abstract class SignatureCryptographicData
  {
    private Digest.DigestAlgorithms hashAlgorithm;
    /// <summary>
    /// Setters store the caller's list reference, so later changes to that list show up here. All
    /// lists stay null until set.
    /// </summary>
    private List<X509Certificate2> certificateChain;
    /// <summary>
    /// One entry per encoded CRL or OCSP response, kept as raw bytes.
    /// </summary>
    private List<byte[]> certificateChainCrls;
    private List<byte[]> certificateChainOcspResponses;

    /// <summary>
    /// Gets or sets the hashing algorithm to use when calculating a hash using this certificate.
    /// </summary>
    public Digest.DigestAlgorithms HashAlgorithm
    {
      get { return this.hashAlgorithm; }
      set { this.hashAlgorithm = value; }
    }

    /// <summary>
    /// Gets or sets the certificate-chain that is embedded in the PDF signature.
    /// </summary>
    public List<X509Certificate2> CertificateChain
    {
      get { return this.certificateChain; }
      set { this.certificateChain = value; }
    }

    /// <summary>
    /// Gets the custom CertificateChainCrls of the current <see cref="SignatureCryptographicData"/> instance.
    /// </summary>
    public List<byte[]> CertificateChainCrls
    {
      get { return this.certificateChainCrls; }
      set { this.certificateChainCrls = value; }
    }

    /// <summary>
    /// Gets the custom CertificateChainOcspResponses of the current <see cref="SignatureCryptographicData"/> instance.
    /// </summary>
    public List<byte[]> CertificateChainOcspResponses
    {
      get { return this.certificateChainOcspResponses; }
      set { this.certificateChainOcspResponses = value; }
    }
  }
}
