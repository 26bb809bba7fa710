using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Crypto.Utilities.Digests;

namespace quateza.Sdk.Pdf.PdfSignature
{
  /// <summary>
  /// Holds the hash algorithm plus the CA chain and its revocation data. Subclasses define where
  /// the signing key comes from.
  /// </summary>
  public abstract class SignatureCryptographicData
  {


    /// <summary>
    /// Algorithm used for hashing
    /// </summary>
    public Digest.DigestAlgorithms HashAlgorithm { get; set; }



    /// <summary>
    /// chain of CA certificates
    /// </summary>
    public List<X509Certificate2> CertificateChain { get; set; }

    /// <summary>
    /// CRLs for certificate chain of the signing certificate
    /// </summary>
    public List<byte[]> CertificateChainCrls { get; set; }

    /// <summary>
    /// OCSP responses for certificate chain of the signing certificate
    /// </summary>
    public List<byte[]> CertificateChainOcspResponses { get; set; }
  }
}
