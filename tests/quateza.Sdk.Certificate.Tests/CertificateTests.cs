using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;

namespace quateza.Sdk.Certificate.Tests
{
    public class CertificateTests
    {
        private static readonly AsymmetricCipherKeyPair RootKey = NewKey(), Key = NewKey();

        private static AsymmetricCipherKeyPair NewKey()
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            return generator.GenerateKeyPair();
        }

        private static X509Certificate2 Make(string subject, string issuer, int days, bool ca = false)
        {
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.Now.Ticks + days));
            generator.SetSubjectDN(new X509Name(subject));
            generator.SetIssuerDN(new X509Name(issuer));
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddDays(days));
            generator.SetPublicKey(ca ? RootKey.Public : Key.Public);
            generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(ca ? KeyUsage.KeyCertSign : KeyUsage.DigitalSignature | KeyUsage.NonRepudiation));
            return new X509Certificate2(generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", RootKey.Private)).GetEncoded());
        }

        [Fact]
        public void StoresFindTheNewestMatchingCertificate()
        {
            var older = Make("CN=Signer", "CN=Root", 10);
            var newer = Make("CN=Signer", "CN=Root", 20);
            var store = new MemoryCertificateStore(new List<X509Certificate2> { older, newer, Make("CN=Other", "CN=Root", 30) });
            Assert.Equal(newer, store.FindNewestCertificateBySubject("Signer", true, false));
            Assert.Equal(2, store.FindCertificatesBySubject("CN=Signer", false, false).Count);
            Assert.Equal(older, store.FindNewestCertificateByThumbprint(" " + older.Thumbprint.ToLower().Insert(4, " "), false));
            Assert.Null(store.FindNewestCertificateBySubject("Signer", true, true));
        }

        [Fact]
        public void WindowsAndFileSystemStoresReadTheirCertificates()
        {
            var certificate = Make("CN=Store test " + Guid.NewGuid(), "CN=Root", 5);
            var my = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            my.Open(OpenFlags.ReadWrite);
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                my.Add(certificate);
                Assert.Equal(certificate, new WindowsCertificateStore(StoreName.My, StoreLocation.CurrentUser).FindNewestCertificateByThumbprint(certificate.Thumbprint, false));
                File.WriteAllBytes(Path.Combine(dir, "a.cer"), certificate.RawData);
                File.WriteAllText(Path.Combine(dir, "b.txt"), "no certificate");
                Assert.Equal(new[] { certificate }, new FileSystemCertificateStore(new DirectoryInfo(dir)).FindCertificates(false).ToArray());
            }
            finally
            {
                my.Remove(certificate);
                my.Close();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void HelperParsesChainsAndExports()
        {
            var root = Make("CN=Root", "CN=Root", 30, true);
            var leaf = Make("CN=Leaf", "CN=Root", 10);
            Assert.Equal(new[] { leaf, root }, CertificateHelper.BuildCertificateChain(new List<X509Certificate2> { root, leaf }).ToArray());
            Assert.True(new CertificateHelper(root).IsSelfSigned());
            Assert.Equal(root, new CertificateHelper(leaf).FindRootCertificate(new[] { root }));
            var pem = CertificateHelper.ExportToPem(leaf);
            Assert.StartsWith("-----BEGIN CERTIFICATE-----", pem);
            Assert.Equal(leaf, CertificateHelper.ParseCertificate(System.Text.Encoding.ASCII.GetBytes(Convert.ToBase64String(leaf.RawData))));
            Assert.Throws<System.Security.Cryptography.CryptographicException>(() => CertificateHelper.ParseCertificate(new byte[] { 1, 2, 3 }));
        }

        // Two certificates that name each other as issuer, each signed by the other's key.
        [Fact]
        public void ChainWalkEndsAtCrossSignedCertificates()
        {
            X509Certificate2 Cross(string subject, string issuer, AsymmetricCipherKeyPair own, AsymmetricCipherKeyPair signer)
            {
                var generator = new X509V3CertificateGenerator();
                generator.SetSerialNumber(BigInteger.ValueOf(DateTime.Now.Ticks));
                generator.SetSubjectDN(new X509Name(subject));
                generator.SetIssuerDN(new X509Name(issuer));
                generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
                generator.SetNotAfter(DateTime.UtcNow.AddDays(10));
                generator.SetPublicKey(own.Public);
                return new X509Certificate2(generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", signer.Private)).GetEncoded());
            }
            var a = Cross("CN=A", "CN=B", Key, RootKey);
            var b = Cross("CN=B", "CN=A", RootKey, Key);
            bool complete = true;
            var walk = System.Threading.Tasks.Task.Run(() => new CertificateHelper(a).GetCompleteCertificateChain(new List<X509Certificate2> { a, b }, out complete));
            Assert.True(walk.Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal(new[] { a, b }, walk.Result.Select(c => c.X509Certificate).ToArray());
            Assert.False(complete);
        }

        [Theory]
        [InlineData(" AB CD\u200E", "abcd")]
        [InlineData("\u200Eab", "ab")]
        public void ThumbprintsAreNormalized(string thumbprint, string expected)
        {
            Assert.Equal(expected, CertificateHelper.NormalizeThumbprint(thumbprint));
        }

        [Fact]
        public void CertificateDescriptionCarriesNamesUsagesAndPem()
        {
            var leaf = Make("CN=Leaf, O=Org", "CN=Root", 10);
            var description = Certificate.FromX509Certificate(leaf, CertificateHelper.WindowsCertificateStoreLocationName, false);
            Assert.Equal(CertificateHelper.NormalizeThumbprint(leaf.Thumbprint), description.Thumbprint);
            Assert.Equal("Leaf", description.Subject);
            Assert.Equal("WinCertStore", description.CertificateLocation);
            Assert.Contains("DigitalSignature", description.KeyUsages);
            Assert.False(description.HasPrivateKey);
            Assert.Null(description.CertificateChain);
        }
    }
}
