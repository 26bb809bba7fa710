using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;
using Xunit;

namespace TalriNix.Tests
{
    public class TalriNixTests
    {
        private static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

        // Runs TalriNix.exe with its own HOME (Mono's user registry) and MONO_REGISTRY_PATH (machine registry).
        private static string Run(string home, string args)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Dir, "TalriNix.exe") + "\" " + args) { UseShellExecute = false, RedirectStandardOutput = true };
            info.EnvironmentVariables["HOME"] = home;
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(home, "machine");
            var p = Process.Start(info);
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
            Assert.Contains("Done!", output);
            return output;
        }

        private static string NewHome()
        {
            string home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(home);
            return home;
        }

        // Mono keeps each key as a folder (lower-case name) with its values in values.xml.
        private static XElement[] Values(string home, string key)
        {
            string file = Path.Combine(home, key, "values.xml");
            return File.Exists(file) ? XDocument.Load(file).Root.Elements("value").ToArray() : new XElement[0];
        }

        private const string Protocol = ".mono/registry/CurrentUser/software/classes/teldabex";

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SetupRegistersProtocolAndAllowsItInChromeAndEdge(bool policiesKeyExists)
        {
            string home = NewHome();
            if (policiesKeyExists)
                Directory.CreateDirectory(Path.Combine(home, "machine/LocalMachine/software/policies"));
            Run(home, "");
            Run(home, "");

            Assert.Contains(Values(home, Protocol), v => (string)v.Attribute("name") == "URL Protocol");
            Assert.Equal("\"" + Path.Combine(Dir, "TeldaBex.exe") + "\" \"%1\"", Values(home, Protocol + "/shell/open/command").Single().Value);
            foreach (string browser in new[] { "google/chrome", "microsoft/edge" })
            {
                var allowed = Values(home, "machine/LocalMachine/software/policies/" + browser + "/urlallowlist");
                // A second run reuses the entry; without a Policies key it goes under Software instead.
                if (policiesKeyExists)
                    Assert.Equal("1=teldaBex://*", string.Join(",", allowed.Select(v => v.Attribute("name").Value + "=" + v.Value)));
                else
                    Assert.Empty(allowed);
            }
        }

        [Fact]
        public void RemoveRunsInsteadOfSetupButLeavesTheProtocolKeyOnMono()
        {
            string home = NewHome();
            Assert.Contains("Remove custom TeldaBex protocol...OK", Run(home, "x -REMOVE"));
            Assert.Empty(Values(home, Protocol));

            Run(home, "");
            Run(home, "-remove");
            // Mono lists key names in lower case and keeps HKCU\Software\Classes apart from HKCR, so no
            // top-level key equals "teldaBex" and nothing is deleted.
            Assert.NotEmpty(Values(home, Protocol));
        }

        [Fact]
        public void CertManagerBindsANewSelfSignedCertificateAndRemovesIt()
        {
            string log = Path.Combine(NewHome(), "netsh.log");
            Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(Dir, "../../../../stubs/netsh")) + ":" + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("NETSH_LOG", log);
            Type type = Type.GetType("TalriNix.Cert.CertManager, TalriNix");
            object manager = Activator.CreateInstance(type);
            try
            {
                type.GetMethod("Setup").Invoke(manager, new object[] { 8443 });
                X509Certificate2 cert = Find(StoreName.My).Single();
                Assert.Single(Find(StoreName.Root));
                Assert.Equal(new DateTime(2099, 12, 31), cert.NotAfter.Date);
                Assert.Equal(new[] {
                    "netsh http delete sslcert ipport=0.0.0.0:8443",
                    "netsh http add sslcert ipport=0.0.0.0:8443 appid={12345678-db90-4b66-8b01-88f7af2e36bf} certhash=" + cert.Thumbprint }, File.ReadAllLines(log));
            }
            finally
            {
                type.GetMethod("RemoveCertificates", new[] { typeof(int) }).Invoke(manager, new object[] { 8443 });
            }
            Assert.Empty(Find(StoreName.My));
            Assert.Empty(Find(StoreName.Root));
        }

        private static X509Certificate2[] Find(StoreName name)
        {
            var store = new X509Store(name, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadOnly);
            var found = store.Certificates.Cast<X509Certificate2>().Where(c => c.Subject.Contains("localhost") && c.Subject.Contains("TeldaBex")).ToArray();
            store.Close();
            return found;
        }
    }
}
