// Stand-in for the outside servers that quateza.Sdk.Signing (044) talks to and that cannot be had
// here: an RFC 3161 time-stamp authority (TimestampRequester posts "application/timestamp-query"
// and reads a TimeStampResp) and the CRL and OCSP responders named in the certificates under test
// (CertificateRevocationChecker.DownloadCrl/DownloadOcsp). It listens on 127.0.0.1 with the port
// it is given. The TSA signs real tokens with BouncyCastle's generator and a TSA certificate it
// creates at start; the CRL is signed by a CA that the caller hands over, the OCSP answers by a
// responder certificate that this CA issues.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;

namespace TimestampAuthority
{
    /// <summary>
    /// POST / (or /tsa): time stamp request, plain or wrapped in CMS SignedData. GET /crl: the CA's
    /// CRL. POST /ocsp: OCSP request. With UserName set, the TSA asks for HTTP Basic credentials.
    /// </summary>
    public sealed class TimestampAuthorityServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly AsymmetricKeyParameter _tsaKey;
        private long _serial;
        private X509Certificate _caCertificate;
        private AsymmetricKeyParameter _caKey;
        private X509Certificate _responderCertificate;
        private AsymmetricKeyParameter _responderKey;
        private HashSet<BigInteger> _revoked = new HashSet<BigInteger>();

        /// <param name="port">Port on 127.0.0.1.</param>
        /// <param name="expiredCertificate">Make the TSA certificate one that has already expired.</param>
        public TimestampAuthorityServer(int port, bool expiredCertificate = false)
        {
            Port = port;
            var keys = NewRsaKeyPair();
            _tsaKey = keys.Private;
            TsaCertificate = NewTsaCertificate(keys, expiredCertificate ? DateTime.UtcNow.AddHours(-1) : DateTime.UtcNow.AddYears(1));
            _listener.Prefixes.Add(Url);
        }

        public int Port { get; }

        public string Url => "http://127.0.0.1:" + Port + "/";

        /// <summary>Self-signed certificate of the TSA, made at start.</summary>
        public X509Certificate TsaCertificate { get; }

        /// <summary>When set, time stamp requests need HTTP Basic credentials.</summary>
        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>Answers with a token for another nonce than the one asked for.</summary>
        public bool WrongNonce { get; set; }

        /// <summary>The CA whose CRL and OCSP answers are served, and the serials it has revoked.</summary>
        public void SetCertificateAuthority(X509Certificate caCertificate, AsymmetricKeyParameter caKey, IEnumerable<BigInteger> revokedSerials)
        {
            _caCertificate = caCertificate;
            _caKey = caKey;
            _revoked = new HashSet<BigInteger>(revokedSerials ?? Enumerable.Empty<BigInteger>());
            // OCSP answers are signed by a delegated responder certificate that the CA issues.
            var keys = NewRsaKeyPair();
            _responderKey = keys.Private;
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            generator.SetIssuerDN(caCertificate.SubjectDN);
            generator.SetSubjectDN(new X509Name("CN=Test OCSP Responder"));
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(keys.Public);
            generator.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(KeyPurposeID.id_kp_OCSPSigning));
            generator.AddExtension(OcspObjectIdentifiers.PkixOcspNocheck, false, DerNull.Instance);
            _responderCertificate = generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", caKey));
        }

        public TimestampAuthorityServer Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                var path = context.Request.Url.AbsolutePath.TrimEnd('/').ToLowerInvariant();
                byte[] answer;
                string contentType;
                if (path.EndsWith("/crl"))
                {
                    answer = MakeCrl();
                    contentType = "application/pkix-crl";
                }
                else if (path.EndsWith("/ocsp"))
                {
                    answer = MakeOcspResponse(body.ToArray());
                    contentType = "application/ocsp-response";
                }
                else if (!IsAuthorized(context.Request))
                {
                    response.StatusCode = 401;
                    response.AddHeader("WWW-Authenticate", "Basic realm=\"TSA\"");
                    response.Close();
                    return;
                }
                else
                {
                    answer = MakeTimeStampResponse(body.ToArray());
                    contentType = "application/timestamp-reply";
                }
                response.ContentType = contentType;
                response.ContentLength64 = answer.Length;
                response.OutputStream.Write(answer, 0, answer.Length);
                response.Close();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                response.StatusCode = 500;
                response.Close();
            }
        }

        private bool IsAuthorized(HttpListenerRequest request)
        {
            if (string.IsNullOrEmpty(UserName))
                return true;
            var expected = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(UserName + ":" + Password));
            return expected == request.Headers["Authorization"];
        }

        private byte[] MakeTimeStampResponse(byte[] body)
        {
            TimeStampRequest request;
            try
            {
                request = new TimeStampRequest(body);
            }
            catch (Exception)
            {
                // A request signed by the client (SignatureAuthenticationTimestampRequester) comes
                // as CMS SignedData around the time stamp request.
                var content = new MemoryStream();
                new CmsSignedData(body).SignedContent.Write(content);
                request = new TimeStampRequest(content.ToArray());
            }
            if (WrongNonce)
            {
                var generator = new TimeStampRequestGenerator();
                generator.SetCertReq(request.CertReq);
                var nonce = (request.Nonce ?? BigInteger.One).Add(BigInteger.One);
                request = generator.Generate(request.MessageImprintAlgOid, request.GetMessageImprintDigest(), nonce);
            }
            var tokenGenerator = new TimeStampTokenGenerator(_tsaKey, TsaCertificate, TspAlgorithms.Sha256, "1.2.3.4.1");
            tokenGenerator.SetCertificates(CollectionUtilities.CreateStore(new[] { TsaCertificate }));
            var responseGenerator = new TimeStampResponseGenerator(tokenGenerator, TspAlgorithms.Allowed);
            return responseGenerator.Generate(request, BigInteger.ValueOf(Interlocked.Increment(ref _serial)), DateTime.UtcNow).GetEncoded();
        }

        private byte[] MakeCrl()
        {
            var generator = new X509V2CrlGenerator();
            generator.SetIssuerDN(_caCertificate.SubjectDN);
            generator.SetThisUpdate(DateTime.UtcNow.AddMinutes(-1));
            generator.SetNextUpdate(DateTime.UtcNow.AddDays(1));
            foreach (var serial in _revoked)
                generator.AddCrlEntry(serial, DateTime.UtcNow.AddMinutes(-1), CrlReason.KeyCompromise);
            return generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", _caKey)).GetEncoded();
        }

        private byte[] MakeOcspResponse(byte[] body)
        {
            var request = new OcspReq(body);
            var generator = new BasicOcspRespGenerator(_responderCertificate.GetPublicKey());
            foreach (var single in request.GetRequestList())
            {
                var id = single.GetCertID();
                var status = _revoked.Contains(id.SerialNumber)
                    ? new RevokedStatus(DateTime.UtcNow.AddMinutes(-1), CrlReason.KeyCompromise)
                    : Org.BouncyCastle.Ocsp.CertificateStatus.Good;
                generator.AddResponse(id, status, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddDays(1), null);
            }
            var nonce = request.RequestExtensions?.GetExtension(OcspObjectIdentifiers.PkixOcspNonce);
            if (nonce != null)
                generator.SetResponseExtensions(new X509Extensions(new Dictionary<DerObjectIdentifier, X509Extension>
                {
                    { OcspObjectIdentifiers.PkixOcspNonce, nonce }
                }));
            var basic = generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", _responderKey), new[] { _responderCertificate }, DateTime.UtcNow);
            return new OCSPRespGenerator().Generate(OCSPRespGenerator.Successful, basic).GetEncoded();
        }

        private static AsymmetricCipherKeyPair NewRsaKeyPair()
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            return generator.GenerateKeyPair();
        }

        private static X509Certificate NewTsaCertificate(AsymmetricCipherKeyPair keys, DateTime notAfter)
        {
            var generator = new X509V3CertificateGenerator();
            var name = new X509Name("CN=Test Time Stamping Authority");
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-2));
            generator.SetNotAfter(notAfter);
            generator.SetPublicKey(keys.Public);
            generator.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(KeyPurposeID.id_kp_timeStamping));
            return generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", keys.Private));
        }
    }
}
