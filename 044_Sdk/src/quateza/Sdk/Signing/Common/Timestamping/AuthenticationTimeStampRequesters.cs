/*
 * Two timestamp requesters that differ only in how their SetAuthentication override prepares the
 * shared base's HTTP client for the timestamp server. One takes a user name and password, hands
 * them to the base as a NetworkCredential and, when asked, also sets an HTTP Basic header sent
 * with every request of that client. The other passes no credential and adds a client certificate
 * to the handler for TLS client authentication.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Tsp;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;
using quateza.Sdk.Certificate;

namespace quateza.Sdk.Signing.Common.Timestamping
{
    public class BasicAuthenticationTimeStampRequester : TimestampRequester
    {
        private readonly string _password;
        private readonly string _username;
        private readonly bool _usePreemptiveAuthentication;

        public BasicAuthenticationTimeStampRequester(
                Uri serverUri,
                IWebProxy proxy,
                List<X509Certificate2> signingCertificates,
                string username,
                string password,
                bool usePreemptiveAuthentication = false)
            : base(serverUri, proxy, signingCertificates, new NetworkCredential(username, password))
        {
            this._username = username;
            this._password = password;
            this._usePreemptiveAuthentication = usePreemptiveAuthentication;
        }

        public string Password
        {
            get { return this._password; }
        }

        public string Username
        {
            get { return this._username; }
        }

        public bool UsePreemptiveAuthentication
        {
            get { return this._usePreemptiveAuthentication; }
        }

        protected override void SetAuthentication()
        {
            // A blank or whitespace-only user name sets no header at all.
            if (!string.IsNullOrWhiteSpace(this.Username))
            {
                // Basic credentials are user:password in Base64. For example, user a and password
                // b give a:b, which encodes as YTpi. Encoding.ASCII first turns any non-ASCII
                // character into '?'.
                string credentials = Convert.ToBase64String(Encoding.ASCII.GetBytes(this.Username + ":" + this.Password));
                // Preemptive mode sends the header up front instead of waiting for a challenge;
                // otherwise nothing is set here.
                if (this.UsePreemptiveAuthentication)
                {
                    this.HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", credentials);
                }
            }
        }
    }

    public class CertificateAuthenticationTimeStampRequester : TimestampRequester
    {
        private readonly X509Certificate2 _authenticationCertificate;
        public CertificateAuthenticationTimeStampRequester(
                Uri serverUri,
                IWebProxy proxy,
                List<X509Certificate2> signingCertificates,
                X509Certificate2 authenticationCertificate)
            : base(serverUri, proxy, signingCertificates, null)
        {
            this._authenticationCertificate = authenticationCertificate ?? throw new ArgumentNullException("Authentification certificate may not be null.");
        }

        public X509Certificate2 AuthenticationCertificate
        {
            get { return this._authenticationCertificate; }
        }

        protected override void SetAuthentication()
        {
            var certificate = AuthenticationCertificate;
            // A certificate in ClientCertificates is offered during the TLS handshake, which needs
            // the certificate's private key to be available.
            this.HttpClientHandler.ClientCertificates.Add(certificate);
        }
    }
}
