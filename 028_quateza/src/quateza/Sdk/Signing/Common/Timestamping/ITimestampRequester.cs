using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using System.IO;

namespace quateza.Sdk.Signing.Common.Timestamping
{
    /// <summary>
    /// The ITimestampRequester encapsulates the communcation with the TSA-Server and the creation of a Timestamprequest.
    /// </summary>
    [Serializable]
    public abstract class ITimestampRequester
    {
        /// <summary>
        /// Set only by the constructor, never null afterwards, and exposed read-only through
        /// ServerUri.
        /// </summary>
        protected Uri _serverUri;
        protected List<X509Certificate2> _signingCertificates;
        protected IWebProxy _webProxy;

        /// <summary>
        /// Constructor is used to initalize an ITimestampRequester
        /// Webproxy can be passed as null if no proxy is used for the request
        /// </summary>
        /// <param name="serverUri">Uri to Http-Server that serves the TSA</param>
        /// <param name="proxy">Proxy to use for connection to Tsa-Server</param>
        /// <param name="signingCertificates">List of Certificates that are used to sign</param>
        protected ITimestampRequester(Uri serverUri, IWebProxy proxy, List<X509Certificate2> signingCertificates)
        {
            // Only the server address is required; the proxy and the signing certificates may be
            // null and are stored as given.
            if (serverUri == null)
            {
                throw new ArgumentNullException("serverUri");
            }
            _serverUri = serverUri;
            _signingCertificates = signingCertificates;
            _webProxy = proxy;
        }

        /// <summary>
        /// Method ist used for creation of a TimestampResponse from Timestamp-Server
        /// </summary>
        /// <param name="data">Data to hash</param>
        /// <param name="hashAlgorithmOid">Printstring of HashAlgorithm-OID, i.E. "2.16.840.1.101.3.4.2.1"</param>
        /// <returns>Containing the TimestampToken</returns>
        public abstract TimeStampResponse GetTimeStamp(byte[] data, string hashAlgorithmOid);

        /// <summary>
        /// The cetificates of the signer that are used to sign the signature
        /// </summary>
        public List<X509Certificate2> SigningCertificates
        {
            get { return _signingCertificates; }
        }

        /// <summary>
        /// Gets the Uri to the Tsa-Server.
        /// </summary>
        public Uri ServerUri
        {
            get { return _serverUri; }
        }

        /// <summary>
        /// Gets or Sets the proxy for requests to Tsa-Server.
        /// </summary>
        public IWebProxy WebProxy
        {
            get { return _webProxy; }
            set { _webProxy = value; }
        }

        /// <summary>
        /// Creates a TimestampRequest that contains the hashOid of the hashalgorithm to use by the server as well as the random nonce.
        /// </summary>
        /// <param name="hashValue">Byte-representation of hashOid</param>
        /// <param name="hashAlgorithmOid">printstring of hashalgorithm, i.E. "2.16.840.1.101.3.4.2.1"</param>
        /// <returns>An instance of <see cref="TimeStampRequest"/> holding the request-information for the tsa-server.</returns>
        protected TimeStampRequest GetTimeStampRequest(byte[] hashValue, string hashAlgorithmOid)
        {
            TimeStampRequestGenerator generator = new TimeStampRequestGenerator();
            // Asks the server to include its signing certificate in the token, so the reply
            // carries what is needed to check it.
            generator.SetCertReq(true);
            // A fresh random nonce below 2^64 is drawn for every request, so each reply can be
            // tied to exactly one request.
            return generator.Generate(hashAlgorithmOid, hashValue, new BigInteger(64, new SecureRandom()));
        }

        /// <summary>
        /// Creates an HttpWepRequest that is pre configured for a Timestamprequest to a Tsa-Server.
        /// </summary>
        /// <returns></returns>
        protected HttpWebRequest GetWebRequest()
        {
            // Each call builds a new request object, because an HttpWebRequest cannot be sent
            // twice.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_serverUri);

            // Self signed certificates are expected, so for this request only a chain error is accepted;
            // a certificate for another host, or none, is refused
            request.ServerCertificateValidationCallback = delegate (object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
            {
                return (sslPolicyErrors & ~System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors) == System.Net.Security.SslPolicyErrors.None;
            };

            request.Method = "POST";
            // Timestamping over HTTP per RFC 3161: the DER-encoded request is posted as the body
            // with this content type.
            request.ContentType = "application/timestamp-query";
            // A null proxy makes the request go straight to the server.
            request.Proxy = _webProxy;
            return request;
        }
    }
}
