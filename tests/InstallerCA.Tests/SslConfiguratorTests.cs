using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using InstallerCA;
using Xunit;

namespace InstallerCA.Tests
{
    public class SslConfiguratorTests
    {
        private static readonly string Log = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        static SslConfiguratorTests()
        {
            // The netsh stand-in (stubs/netsh) goes first on PATH and logs to a file of this test.
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/netsh"));
            Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("NETSH_LOG", Log);
        }

        // A PFX (empty password) made by the product's own builder in TalriNix.
        private static byte[] Pfx(string subject)
        {
            return (byte[])Type.GetType("TalriNix.Cert.CryptoUtil, TalriNix").GetMethod("BuildCert")
                .Invoke(null, new object[] { subject, DateTime.Now, DateTime.Now.AddDays(1), new[] { "localhost" } });
        }

        [Theory]
        [InlineData("\u200EAB:CD-12", "abcd12")]
        [InlineData(" Ab Cd ", "abcd")]
        public void NormalizeThumbprintStripsSeparatorsAndMark(string input, string expected)
        {
            Assert.Equal(expected, SslConfigurator.NormalizeThumbprint(input));
            Assert.Throws<ArgumentNullException>(() => SslConfigurator.NormalizeThumbprint(null));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void NetShBindingIsAddedAndOnlyAFailedAddThrows(int exitCode)
        {
            byte[] pfx = Pfx(SslConfigurator.CertSubjectCn + ", " + SslConfigurator.CertSubjectO);
            string thumb = new X509Certificate2(pfx, "").Thumbprint.ToLower();
            Environment.SetEnvironmentVariable("NETSH_EXIT", exitCode.ToString());
            File.Delete(Log);
            try
            {
                SslConfigurator.CleanupNetSh(m => { }, 4242);
                Action add = () => SslConfigurator.ConfigureNetSh(m => { }, 4242, pfx, "");
                if (exitCode == 0) add(); else Assert.Throws<ApplicationException>(add);
            }
            finally
            {
                Environment.SetEnvironmentVariable("NETSH_EXIT", null);
            }
            Assert.Equal(new[] {
                "netsh http delete sslcert ipport=0.0.0.0:4242",
                "netsh http add sslcert ipport=0.0.0.0:4242 appid={0FCFE91F-5465-4F4E-A709-6D96DE43BD12} certhash=" + thumb }, File.ReadAllLines(Log));
        }

        [Fact]
        public void CertificateIsInstalledInRootAndMyAndCleanedUp()
        {
            byte[] pfx = Pfx(SslConfigurator.CertSubjectCn + ", " + SslConfigurator.CertSubjectO);
            string thumb = new X509Certificate2(pfx, "").Thumbprint;
            var other = new X509Certificate2(Pfx("CN=localhost, O=Other"), "");
            Change(StoreName.My, s => s.Add(other));
            try
            {
                try
                {
                    SslConfigurator.ConfigureCertStore(m => { }, 4242, pfx, "");
                    // Mono keeps no private key with a stored certificate, so only presence is checked.
                    Assert.Contains(Find(StoreName.Root), c => c.Thumbprint == thumb);
                    Assert.Contains(Find(StoreName.My), c => c.Thumbprint == thumb);
                }
                finally
                {
                    SslConfigurator.CleanupCertStore(m => { });
                }
                Assert.Empty(Find(StoreName.Root));
                Assert.Empty(Find(StoreName.My));
                Assert.NotEmpty(Store(StoreName.My).Certificates.Find(X509FindType.FindByThumbprint, other.Thumbprint, false));
            }
            finally
            {
                Change(StoreName.My, s => s.Remove(other));
            }
        }

        private static X509Store Store(StoreName name)
        {
            var store = new X509Store(name, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadOnly);
            return store;
        }

        private static System.Collections.Generic.List<X509Certificate2> Find(StoreName name)
        {
            return SslConfigurator.FindCertsToRemove(Store(name));
        }

        private static void Change(StoreName name, Action<X509Store> change)
        {
            var store = new X509Store(name, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadWrite);
            change(store);
            store.Close();
        }
    }
}
