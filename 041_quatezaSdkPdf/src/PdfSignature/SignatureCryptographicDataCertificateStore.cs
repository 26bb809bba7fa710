namespace quateza.Sdk.Pdf.PdfSignature
{
  /// <summary>
  /// Gives access to server-side certificates.
  /// </summary>
  public class SignatureCryptographicDataCertificateStore : SignatureCryptographicData
  {
    /// <summary>
    /// Specifies the desired type of a certificate descriptor.
    /// </summary>
    public enum CertificateDescriptorTypes
    {
      /// <summary>
      /// Subject, can be either the Common Name (CN) or the Serial Number (SERIALNUMBER) of the certificates' subject.
      /// </summary>
      Subject,

      /// <summary>
      /// Sha1Thumbprint.
      /// </summary>
      Sha1Thumbprint
    };

    /// <summary>
    /// Identifier is free text. Type decides whether it is matched as subject CN/SERIALNUMBER or as
    /// a SHA-1 thumbprint.
    /// </summary>
    private string identifier;
    /// <summary>
    /// Unset, Type is Subject, the first enum member.
    /// </summary>
    private CertificateDescriptorTypes type;

    /// <summary>
    /// Gets or sets the certificate descriptor.
    /// </summary>
    public string Identifier
    {
      get { return this.identifier; }
      set { this.identifier = value; }
    }

    /// <summary>
    /// Gets or sets how <see cref="Identifier"/> is to be interpreted.
    /// </summary>
    public CertificateDescriptorTypes Type
    {
      get { return this.type; }
      set { this.type = value; }
    }
  }
}
