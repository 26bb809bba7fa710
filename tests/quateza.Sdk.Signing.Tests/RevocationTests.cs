using System;
using System.Linq;
using System.Net;
using Org.BouncyCastle.Ocsp;
using quateza.Sdk.Certificate;
using quateza.Sdk.Signing.Certificates;
using Xunit;
using Status = quateza.Sdk.Signing.Certificates.CertificateRevocationChecker.CertificateStatus;

namespace quateza.Sdk.Signing.Tests
{
    public class RevocationTests
    {
        private static TestPki Pki => TestPki.Instance;

        [Theory]
        [InlineData(false, Status.Good)]
        [InlineData(true, Status.Revoked)]
        public void CrlAndOcspAnswersGiveTheCertificateStatus(bool revoked, Status expected)
        {
            var certificate = new CertificateHelper(revoked ? Pki.Revoked : Pki.Signer);
            var issuer = new CertificateHelper(Pki.Ca);
            string crlUrl = CertificateRevocationChecker.GetCrlDistributionPoints(certificate).Single();
            string ocspUrl = CertificateRevocationChecker.GetOcspDistributionPoints(certificate).Single();

            // The URL schemes the fetchers accept are hidden strings (ResourceStringDecoder), so the
            // downloads stop there; the answers of the stand-in are fetched here instead.
            Assert.Throws<NotSupportedException>(() => CertificateRevocationChecker.DownloadCrl(crlUrl, 5000, null));
            var crl = CertificateRevocationChecker.ParseCrl(new WebClient().DownloadData(crlUrl));
            Assert.Equal(expected, CertificateRevocationChecker.GetCertificateStatus(certificate, issuer, crl, true, out DateTime? crlValidUntil));

            var request = new OcspReqGenerator();
            request.AddRequest(new CertificateID(CertificateID.HashSha1, issuer.X509CertificateBc, certificate.X509CertificateBc.SerialNumber));
            var client = new WebClient();
            client.Headers[HttpRequestHeader.ContentType] = "application/ocsp-request";
            var ocsp = CertificateRevocationChecker.ParseOcsp(client.UploadData(ocspUrl, request.Generate().GetEncoded()));
            Assert.Equal(expected, CertificateRevocationChecker.GetCertificateStatus(ocsp, out DateTime? ocspValidUntil));
            var responder = new CertificateHelper(CertificateRevocationChecker.GetOcspSigningCertificateChain(ocsp).Single());
            Assert.True(responder.HasOcspNoCheckFlagSet());
            Assert.Equal(Pki.Ca, responder.FindRootCertificate(new[] { Pki.Ca }));
            Assert.True(ocspValidUntil > DateTime.UtcNow);
        }

        [Fact]
        public void CrlOfAnotherIssuerIsRefused()
        {
            var crl = CertificateRevocationChecker.ParseCrl(new WebClient().DownloadData(Pki.Server.Url + "crl"));

            Assert.ThrowsAny<Exception>(() => CertificateRevocationChecker.GetCertificateStatus(
                new CertificateHelper(Pki.Signer), new CertificateHelper(Pki.Signer), crl, true, out _));
        }
    }
}
