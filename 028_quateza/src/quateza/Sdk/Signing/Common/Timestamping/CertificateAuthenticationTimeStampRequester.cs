/*
 * Requests timestamps from a server that authenticates clients by TLS certificate; the certificate
 * is required at construction and attached through SetAuthentication.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Net;

namespace quateza.Sdk.Signing.Common.Timestamping
{
  public class CertificateAuthenticationTimeStampRequester : TimestampRequester
  {
    private readonly X509Certificate2 _authenticationCertificate;

    public CertificateAuthenticationTimeStampRequester(
        Uri serverUri,
        IWebProxy proxy,
        List<X509Certificate2> signingCertificates,
        X509Certificate2 authenticationCertificate) : base(serverUri, proxy, signingCertificates)
    {
      // A null certificate is rejected here, so SetAuthentication never adds null.
      _authenticationCertificate = authenticationCertificate
          ?? throw new ArgumentNullException(Resources.Exceptions.Message_CertificateAuthenticationCertificateMustBeInitialized);
    }

    public X509Certificate2 AuthenticationCertificate
    {
      get
      {
        return _authenticationCertificate;
      }
    }

    protected override void SetAuthentication(HttpWebRequest webRequest)
    {
      // For TLS client authentication to work, the certificate must come with a usable private
      // key; it is added to each request passed in.
      webRequest.ClientCertificates.Add(AuthenticationCertificate);
    }
  }
}
