using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Cms;
using quateza.Sdk.Common.Exceptions;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Signing.Common.Timestamping;
using quateza.Sdk.Signing.Common.Verification.Timestamp;
using quateza.Sdk.Signing.Pkcs7;
using Xunit;

namespace quateza.Sdk.Signing.Tests
{
    public class TimestampTests
    {
        private static readonly byte[] Data = Encoding.UTF8.GetBytes("document to timestamp");
        private static readonly byte[] Hash = SHA256.Create().ComputeHash(Data);
        private static TestPki Pki => TestPki.Instance;

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SignaturesAreTimestampedWithBasicOrCertificateAuthentication(bool certificate)
        {
            using (var tsa = TestPki.StartServer())
            {
                TimestampRequester requester;
                if (certificate)
                {
                    requester = new CertificateAuthenticationTimeStampRequester(new Uri(tsa.Url), null, null, Pki.SecondSigner);
                }
                else
                {
                    tsa.UserName = "user";
                    tsa.Password = "secret";
                    requester = new BasicAuthenticationTimeStampRequester(new Uri(tsa.Url), null, null, "user", "secret");
                }

                byte[] cms = IPkcs7Signer.TimestampAllPkcs7Signatures(Pkcs7Signer.SigndData(Data, Pki.Config(Pki.Signer)), Pki.Timestamps(requester));

                var time = TimestampOfSignature(cms);
                Assert.Equal(TimestampStatus.TrustedTime, time.TimeTrustStatus);
                Assert.Equal(tsa.TsaCertificate.GetEncoded(), time.TimeServerSigningCertificate.RawData);
            }
        }

        [Fact]
        public void TimestampResponsesAreValidatedAgainstTheHash()
        {
            var response = (ExternalTimestampResponse)Pki.Timestamps().TimestampRequester.GetTimeStamp(Hash, Digest.Sha256, false, false);
            var validator = new TimeStampValidator();

            Assert.Equal(TimestampStatus.TrustedTime, validator.VerifyTimeStamp(Hash, response.Asn1TimeStampResponse).TimeTrustStatus);
            Assert.Equal(TimestampErrors.DocumentBindingFailed, validator.VerifyTimeStamp(new byte[32], response.Asn1TimeStampResponse).ErrorCode);
            byte[] token = TimestampRequester.GetTimestampRespInstance(response).TimeStampToken.GetEncoded();
            Assert.Equal(Digest.Sha256, validator.GetHashAlgorithmOidFromToken(token));
            Assert.Equal(Hash, response.HashedMessage);
        }

        [Fact]
        public void LongTermDataIsEmbeddedWhileArchiveTimestampsAndTimestampedVerificationStopAtHiddenOids()
        {
            byte[] cms = Pkcs7Signer.SigndData(Data, Pki.Config(Pki.Signer));
            byte[] crl = new WebClient().DownloadData(Pki.Server.Url + "crl");

            byte[] ltv = IPkcs7Signer.AddLongTimeInformationToPkcs7Signature(cms, new List<X509Certificate2> { Pki.Ca }, new List<byte[]> { crl }, null);
            var signature = Pkcs7Verifier.VerifyAttachedData(ltv).Single();
            Assert.Contains(crl, signature.SigningCertificateInformation.RevocationInformationStoredInDocument);

            // The OIDs of the archive and signature timestamp attributes are hidden strings
            // (ResourceStringDecoder): archive timestamps, and the verifier once a signature has
            // unsigned attributes, stop there.
            byte[] stamped = IPkcs7Signer.TimestampAllPkcs7Signatures(ltv, Pki.Timestamps());
            Assert.IsType<TypeInitializationException>(Assert.Throws<CryptographicException>(() => Pkcs7Verifier.VerifyAttachedData(stamped)).InnerException);
            Assert.Throws<TypeInitializationException>(() => IPkcs7Signer.AddArchiveTimestampToPkcs7Signature(stamped, signature.Id, Pki.Timestamps()));
        }

        [Fact]
        public void SignedTimestampRequestsAreAnswered()
        {
            var requester = new SignatureAuthenticationTimestampRequester(new Uri(Pki.Server.Url), null, null, Pki.SecondSigner);

            var response = (ExternalTimestampResponse)requester.GetTimeStamp(Hash, Digest.Sha256);

            Assert.Equal(Hash, response.HashedMessage);
            Assert.Equal(Pki.Server.TsaCertificate.GetEncoded(), response.TimestampSigningCertificate.RawData);
        }

        [Fact]
        public void WrongNonceExpiredCertificateAndUnreachableServerFail()
        {
            using (var wrongNonce = TestPki.StartServer())
            using (var expired = TestPki.StartServer(true))
            {
                wrongNonce.WrongNonce = true;
                foreach (var url in new[] { wrongNonce.Url, expired.Url, "http://127.0.0.1:" + TestPki.FreePort() + "/" })
                {
                    var requester = new BasicAuthenticationTimeStampRequester(new Uri(url), null, null, null, null);
                    Assert.Throws<TimeStampGenerationException>(() => requester.GetTimeStamp(Hash, Digest.Sha256, false, false));
                }
                var skipped = new BasicAuthenticationTimeStampRequester(new Uri(expired.Url), null, null, null, null);
                Assert.Equal(Hash, skipped.GetTimeStamp(Hash, Digest.Sha256, true, false).HashedMessage);
            }
        }

        [Fact]
        public void OnlyTheChosenSignatureIsTimestamped()
        {
            byte[] cms = Pkcs7Signer.SigndData(Data, Pki.Config(Pki.Signer));
            string id = Pkcs7Verifier.VerifyAttachedData(cms).Single().Id;

            Assert.Throws<ArgumentException>(() => IPkcs7Signer.TimestampSinglePkcs7Signature(cms, "unknown", Pki.Timestamps()));
            Assert.Throws<ArgumentNullException>(() => IPkcs7Signer.TimestampLastPkcs7Signatures(cms, new SignatureTimestampConfiguration()));
            Assert.Equal(TimestampStatus.TrustedTime, TimestampOfSignature(IPkcs7Signer.TimestampSinglePkcs7Signature(cms, id, Pki.Timestamps())).TimeTrustStatus);
        }

        /// <summary>The timestamp of the first signature, checked as Pkcs7Verifier checks it.</summary>
        private static ValidateTimeResult TimestampOfSignature(byte[] cms)
        {
            var signer = new CmsSignedData(cms).GetSignerInfos().GetSigners().First();
            var token = TimeStampValidator.AttributeToTimestampToken(signer.UnsignedAttributes[PkcsObjectIdentifiers.IdAASignatureTimeStampToken]);
            return new TimeStampValidator().VerifyTimeStampToken(SHA256.Create().ComputeHash(signer.GetSignature()), token);
        }
    }
}
