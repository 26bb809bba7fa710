using System.ComponentModel;
using System.IO;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace quateza.DeviceService.Tests
{
    /// <summary>
    /// The certificate install mode behind the endpoint setting (its XPath is hidden): the PFX goes
    /// into Mono's machine stores, and the netsh binding stops at the hidden program name.
    /// </summary>
    public class CertificateTests
    {
        [Fact]
        public void InstallPutsThePfxInTheMachineStoresAndTheBindingStopsAtTheHiddenNetshName()
        {
            byte[] pfx = MakePfx();
            var installed = new X509Certificate2(pfx, "");
            try
            {
                CertificateTools.InstallCertificate(m => { }, 4243, pfx, "");
                Assert.Single(Find(StoreName.Root, installed.Thumbprint));
                Assert.Single(Find(StoreName.My, installed.Thumbprint));
                Assert.Throws<Win32Exception>(() => CertificateTools.UninstallCertificate(m => { }, 4243, pfx, ""));
            }
            finally
            {
                foreach (var name in new[] { StoreName.Root, StoreName.My })
                    using (var store = new X509Store(name, StoreLocation.LocalMachine))
                    {
                        store.Open(OpenFlags.ReadWrite);
                        store.Remove(installed);
                    }
            }
        }

        private static byte[] MakePfx()
        {
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            var pair = keys.GenerateKeyPair();
            var generator = new X509V3CertificateGenerator();
            var name = new X509Name("CN=localhost");
            generator.SetSerialNumber(BigInteger.ValueOf(System.DateTime.UtcNow.Ticks));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(System.DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(System.DateTime.UtcNow.AddDays(1));
            generator.SetPublicKey(pair.Public);
            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("key", new AsymmetricKeyEntry(pair.Private),
                new[] { new X509CertificateEntry(generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private))) });
            using (var stream = new MemoryStream())
            {
                store.Save(stream, new char[0], new SecureRandom());
                return stream.ToArray();
            }
        }

        private static X509Certificate2Collection Find(StoreName name, string thumbprint)
        {
            using (var store = new X509Store(name, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.ReadOnly);
                return store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
            }
        }
    }
}
