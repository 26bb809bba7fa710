using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Signing.Common.Timestamping;
using quateza.Sdk.Signing.Pkcs7;
using TimestampAuthority;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;

// Mono fails now and then ("Method has zero rva") when test classes first use TestPki on several threads at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace quateza.Sdk.Signing.Tests
{
    /// <summary>
    /// Test certificates made with BouncyCastle (a CA, two signers and a revoked one, whose CRL and
    /// OCSP addresses point at the stand-in) and the stand-in TSA/CRL/OCSP server.
    /// </summary>
    internal sealed class TestPki
    {
        private static readonly SecureRandom Random = new SecureRandom();
        public static readonly TestPki Instance = new TestPki();

        public readonly TimestampAuthorityServer Server = StartServer();
        public readonly X509Certificate2 Ca, Signer, SecondSigner, Revoked;

        private TestPki()
        {
            AsymmetricCipherKeyPair caKeys = NewKeys(), signerKeys = NewKeys(), secondKeys = NewKeys();
            BcCertificate ca = Issue("CN=Test CA", caKeys.Public, caKeys.Private, true);
            BcCertificate revoked = Issue("CN=Revoked Signer", NewKeys().Public, caKeys.Private, false);
            Ca = new X509Certificate2(ca.GetEncoded());
            Signer = WithKey(Issue("CN=Test Signer", signerKeys.Public, caKeys.Private, false), signerKeys.Private);
            SecondSigner = WithKey(Issue("CN=Second Signer", secondKeys.Public, caKeys.Private, false), secondKeys.Private);
            Revoked = new X509Certificate2(revoked.GetEncoded());
            Server.SetCertificateAuthority(ca, caKeys.Private, new[] { revoked.SerialNumber });
        }

        public static TimestampAuthorityServer StartServer(bool expiredCertificate = false)
        {
            return new TimestampAuthorityServer(FreePort(), expiredCertificate).Start();
        }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public Pkcs7Configuration Config(X509Certificate2 signer, bool detached = false)
        {
            return new Pkcs7Configuration
            {
                SigningCertificate = signer,
                HashAlgorithm = Digest.DigestAlgorithms.Sha256,
                Detached = detached,
                LocalTime = DateTime.UtcNow,
                RootCertificateChain = new List<X509Certificate2> { Ca }
            };
        }

        public SignatureTimestampConfiguration Timestamps(TimestampRequester requester = null)
        {
            return new SignatureTimestampConfiguration
            {
                TimestampRequester = requester ?? new BasicAuthenticationTimeStampRequester(new Uri(Server.Url), null, null, null, null),
                HashAlgorithm = Digest.DigestAlgorithms.Sha256
            };
        }

        public static byte[] SignHash(X509Certificate2 certificate, byte[] hash)
        {
            return certificate.GetRSAPrivateKey().SignHash(hash, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }

        private static AsymmetricCipherKeyPair NewKeys()
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(Random, 1024));
            return generator.GenerateKeyPair();
        }

        private BcCertificate Issue(string subject, AsymmetricKeyParameter publicKey, AsymmetricKeyParameter issuerKey, bool ca)
        {
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(new BigInteger(64, Random));
            generator.SetIssuerDN(new X509Name("CN=Test CA"));
            generator.SetSubjectDN(new X509Name(subject));
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(publicKey);
            if (ca)
            {
                generator.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(true));
            }
            else
            {
                var crl = new GeneralName(GeneralName.UniformResourceIdentifier, Server.Url + "crl");
                generator.AddExtension(X509Extensions.CrlDistributionPoints, false,
                    new CrlDistPoint(new[] { new DistributionPoint(new DistributionPointName(new GeneralNames(crl)), null, null) }));
                generator.AddExtension(X509Extensions.AuthorityInfoAccess, false, new AuthorityInformationAccess(
                    new AccessDescription(AccessDescription.IdADOcsp, new GeneralName(GeneralName.UniformResourceIdentifier, Server.Url + "ocsp"))));
            }
            return generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", issuerKey));
        }

        private static X509Certificate2 WithKey(BcCertificate certificate, AsymmetricKeyParameter key)
        {
            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("key", new AsymmetricKeyEntry(key), new[] { new X509CertificateEntry(certificate) });
            using (var stream = new MemoryStream())
            {
                store.Save(stream, "test".ToCharArray(), Random);
                return new X509Certificate2(stream.ToArray(), "test", X509KeyStorageFlags.Exportable);
            }
        }
    }
}
