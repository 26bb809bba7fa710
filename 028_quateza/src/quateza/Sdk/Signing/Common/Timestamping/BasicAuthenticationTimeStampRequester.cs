/*
 * Requests timestamps from a server that needs HTTP Basic authentication. It stores the user name
 * and password it is given and supplies them through the SetAuthentication override.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Signing.Common.Timestamping
{
  public class BasicAuthenticationTimeStampRequester : TimestampRequester
  {
    private readonly string _password;
    private readonly string _username;

    public BasicAuthenticationTimeStampRequester(
        Uri serverUri,
        IWebProxy proxy,
        List<X509Certificate2> signingCertificates,
        string userName,
        string password) : base(serverUri, proxy, signingCertificates)
    {
      _username = userName;
      _password = password;
    }

    public string Password
    {
      get
      {
        return _password;
      }
    }

    public string Username
    {
      get
      {
        return _username;
      }
    }

    protected override void SetAuthentication(HttpWebRequest webRequest)
    {
      // The credentials are registered only for ServerUri and the "Basic" scheme, so they are
      // offered only for matching request URIs and only for a Basic challenge. A new cache is
      // built on each call.
      CredentialCache dummy = new CredentialCache { { this.ServerUri, "Basic", new NetworkCredential(Username, Password) } };
      webRequest.Credentials = dummy;
    }
  }
}
