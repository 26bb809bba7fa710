using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Pdf.PdfSignature
{
  /// <summary>
  /// Gives access to client-side certificates.
  /// </summary>
  public class SignatureCryptographicDataCertificate : SignatureCryptographicData
  {
    /// <summary>
    /// The caller's instance is stored as is, so disposing it elsewhere affects this object.
    /// </summary>
    private X509Certificate2 signingCertificate;

    /// <summary>
    /// Gets or sets the certificate to use for signing.
    /// </summary>
    public X509Certificate2 SigningCertificate
    {
      get { return this.signingCertificate; }
      set { this.signingCertificate = value; }
    }
  }
}
