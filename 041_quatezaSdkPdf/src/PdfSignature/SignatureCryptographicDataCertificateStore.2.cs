using System;
using quateza.Sdk.Crypto.Utilities.Digests;

namespace quateza.Sdk.Pdf.PdfSignature
{
  /// <summary>
  /// Allows to use a certificate from the operating system.
  /// Cryptographic Data will be requested there
  /// </summary>
  public class SignatureCryptographicDataCertificateStore : SignatureCryptographicData
  {

    /// <summary>
    /// Types for descriptors which identifier to select the correct certificate in the cert store
    /// </summary>
    public enum CertificateDescriptorTypes
    {
      /// <summary>
      /// Subject means Identifier is read as subject text. Sha1Thumbprint means Identifier is read
      /// as the SHA-1 thumbprint of the certificate.
      /// </summary>
      Subject,
      Sha1Thumbprint
    }

    /// <summary>
    /// Identifier to select the correct certificate in the cert store
    /// </summary>
    public string Identifier { get; set; }

    /// <summary>
    /// Defines the type of <see cref="SignatureCryptographicDataCertificateStore.Identifier"/>
    /// </summary>
    public CertificateDescriptorTypes Type { get; set; }

  }
}
