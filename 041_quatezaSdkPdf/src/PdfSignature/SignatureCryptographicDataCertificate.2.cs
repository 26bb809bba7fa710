using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Pdf.PdfSignature
{
  /// <summary>
  /// The signing key is supplied directly as a certificate object.
  /// </summary>
  public class SignatureCryptographicDataCertificate : SignatureCryptographicData
  {

    /// <summary>
    /// The certificate which should be used to sign the PDF
    /// </summary>
    public X509Certificate2 SigningCertificate { get; set; }
  }
}
