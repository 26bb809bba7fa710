using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using KioskApp;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.Owin.Hosting;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using SspServer;
using TeldaBex;
using Xunit;

namespace TeldaBex.Tests
{
    /// <summary>
    /// The driver's hub served in this process as Program joins it (kiosk events wired to the hub,
    /// WebApp.Start finding TeldaBex.Startup), with the kiosk and signature server stand-ins.
    /// </summary>
    public sealed class DriverFixture : IDisposable
    {
        public readonly string HubUrl = "http://127.0.0.1:" + FreePort() + "/t";
        public readonly SspServer.SspServer Ssp = new SspServer.SspServer(FreePort()).Start();
        public readonly X509Certificate2 Certificate = AddCertificate("CN=Test Signer");
        private readonly KioskAppServer kiosk = new KioskAppServer().Start();
        private readonly IDisposable hub;

        /// <summary>The HID path of a Wacom STU 540 as the SDK's list of known pads matches it.</summary>
        public const string PadPath = @"\\?\hid#vid_wacsignpad&pid_wacom stu 540#1";

        public DriverFixture()
        {
            // the setupapi stand-in of this process reports the pad attached (it reads the setting once)
            Environment.SetEnvironmentVariable("SETUPAPI_HID_DEVICE", PadPath);
            Kiosk.Current = new Kiosk();
            Kiosk.Current.Event += DriverHub.KioskEvent;
            Kiosk.Current.Error += (object sender, Exception ex) => { DriverHub.KioskEvent("SdkError", ex.ToString(), null); };
            Kiosk.Current.KioskCode += DriverHub.KioskCode;
            Kiosk.Current.EndKiosk += DriverHub.EndKiosk;
            for (int i = 0; i < 100 && !Kiosk.IsAvailable(); i++) System.Threading.Thread.Sleep(100);
            hub = WebApp.Start(HubUrl);
        }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// A signing certificate of an unknown issuer (no revocation list can be had) in the user's store, its key in the key container that
        /// Mono's store reads for it (named by the hash of the signed part, as Mono's certmgr does).
        /// </summary>
        private static X509Certificate2 AddCertificate(string subject)
        {
            var keys = new RsaKeyPairGenerator();
            keys.Init(new Org.BouncyCastle.Crypto.KeyGenerationParameters(new SecureRandom(), 2048));
            var pair = keys.GenerateKeyPair();
            var issuer = keys.GenerateKeyPair();
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.Now.Ticks));
            generator.SetIssuerDN(new X509Name("CN=Test CA"));
            generator.SetSubjectDN(new X509Name(subject));
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddDays(1));
            generator.SetPublicKey(pair.Public);
            var certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", issuer.Private));
            var result = new X509Certificate2(certificate.GetEncoded());
            var key = new RSACryptoServiceProvider(Container(certificate));
            key.ImportParameters(DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)pair.Private));
            key.PersistKeyInCsp = true;
            var my = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            my.Open(OpenFlags.ReadWrite);
            my.Add(result);
            my.Close();
            // Mono's store gives about one generated key in thirty back without it (its native certificate
            // refuses that key): such a certificate is taken out again and another key made
            var check = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            check.Open(OpenFlags.ReadOnly);
            bool withKey = check.Certificates.Cast<X509Certificate2>().Any(x => x.Thumbprint == result.Thumbprint && x.HasPrivateKey);
            check.Close();
            if (withKey) return result;
            RemoveCertificate(result);
            return AddCertificate(subject);
        }

        private static CspParameters Container(Org.BouncyCastle.X509.X509Certificate certificate)
        {
            return new CspParameters { KeyContainerName = BitConverter.ToString(SHA256.Create().ComputeHash(certificate.GetTbsCertificate())).Replace("-", "") };
        }

        public void Dispose()
        {
            hub.Dispose();
            kiosk.Dispose();
            Ssp.Dispose();
            RemoveCertificate(Certificate);
        }

        private static void RemoveCertificate(X509Certificate2 certificate)
        {
            var my = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            my.Open(OpenFlags.ReadWrite);
            my.Remove(certificate);
            my.Close();
            new RSACryptoServiceProvider(Container(new X509CertificateParser().ReadCertificate(certificate.RawData))) { PersistKeyInCsp = false }.Clear();
        }
    }

    public partial class DriverHubTests : IClassFixture<DriverFixture>
    {
        private readonly DriverFixture driver;

        public DriverHubTests(DriverFixture driver)
        {
            this.driver = driver;
        }

        private static async Task<T> Within<T>(TaskCompletionSource<T> pushed)
        {
            Assert.Same(pushed.Task, await Task.WhenAny(pushed.Task, Task.Delay(20000)));
            return pushed.Task.Result;
        }

        private async Task<IHubProxy> Connect(HubConnection connection)
        {
            IHubProxy hub = connection.CreateHubProxy("driverHub");
            await connection.Start();
            return hub;
        }

        private Workstep Workstep(string id, bool authentication = false, params string[] permitted)
        {
            var workstep = new Workstep { RequiresAuthentication = authentication, PermittedThumbprints = permitted };
            lock (driver.Ssp.Worksteps)
            {
                driver.Ssp.Worksteps[id] = workstep;
            }
            return workstep;
        }

        // 023-01, 023-03: the program started with a teldaBex: link serves its hub under the id; 023-11: without a pad the pad signing ends at once.
        [Fact]
        public async Task ProgramStartedByLinkServesHubUnderItsId()
        {
            string id = "p" + DriverFixture.FreePort();
            var start = new ProcessStartInfo("mono", "TeldaBex.exe teldaBex:/" + id) { WorkingDirectory = ProgramFolder, UseShellExecute = false };
            start.EnvironmentVariables.Remove("SETUPAPI_HID_DEVICE");
            var program = Process.Start(start);
            try
            {
                using (var connection = new HubConnection("http://localhost:8008/" + id))
                {
                    IHubProxy hub = connection.CreateHubProxy("driverHub");
                    for (int i = 0; connection.State != ConnectionState.Connected; i++)
                    {
                        try { await connection.Start(); } catch (Exception) when (i < 60) { await Task.Delay(1000); }
                    }
                    Assert.Equal(DriverUtil.Version(), await hub.Invoke<string>("Version"));
                    Assert.False(await hub.Invoke<bool>("InUse"));
                    var result = new TaskCompletionSource<string>();
                    hub.On<int, string>("SigningResult", (c, m) => result.TrySetResult(c + ":" + m));
                    Assert.Equal("OK", await hub.Invoke<string>("SignWithPad", "ws", "http://127.0.0.1:1/ssp/WorkstepController.Process.asmx"));
                    Assert.Equal("16:Device not connected!", await Within(result));
                }
            }
            finally
            {
                program.Kill();
            }
        }

        // 023-05, 023-06: a message reaches every client; the newest connection owns the driver until flushed.
        [Fact]
        public async Task MessagesGoToAllAndNewestConnectionOwnsTheDriver()
        {
            using (var first = new HubConnection(driver.HubUrl))
            using (var second = new HubConnection(driver.HubUrl))
            {
                IHubProxy hub1 = await Connect(first), hub2 = await Connect(second);
                var message = new TaskCompletionSource<string>();
                hub1.On<string, string>("addMessage", (name, text) => message.TrySetResult(name + ":" + text));
                await hub2.Invoke("Send", "b", "hi");
                Assert.Equal("b:hi", await Within(message));
                Assert.True(await hub1.Invoke<bool>("InUse"));
                Assert.Equal("IN_USE", await hub1.Invoke<string>("StartAdvertisement"));
                await hub1.Invoke("Flush");
                Assert.False(await hub1.Invoke<bool>("InUse"));
                Assert.True(await hub2.Invoke<bool>("InUse"));
            }
        }

        // 023-07: signing on the kiosk pushes its events and the end; the pin pad's code comes back hashed.
        [Fact]
        public async Task KioskSignsAndReturnsTheCode()
        {
            using (var connection = new HubConnection(driver.HubUrl))
            {
                IHubProxy hub = await Connect(connection);
                var events = new TaskCompletionSource<string>();
                var end = new TaskCompletionSource<bool>();
                var code = new TaskCompletionSource<string>();
                hub.On<string, string, string>("KioskEvent", (name, p1, p2) => events.TrySetResult(name + ":" + p1));
                hub.On<bool>("EndKiosk", accept => end.TrySetResult(accept));
                hub.On<string>("KioskCode", value => code.TrySetResult(value));
                Assert.Equal("Prazen id podpisnega koraka!", await hub.Invoke<string>("StartSigning", " ", "http://ssp"));
                Assert.Equal("OK", await hub.Invoke<string>("StartSigning", "ws7", "http://ssp"));
                Assert.StartsWith("SignatureFinished:", await Within(events));
                Assert.True(await Within(end));
                Assert.Equal("OK", await hub.Invoke<string>("StartCodeInput", true, 6));
                Assert.Equal(Convert.ToBase64String(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("1234"))), await Within(code));
                Assert.Equal("OK", await hub.Invoke<string>("KioskViewOn"));
                Assert.Equal("OK", await hub.Invoke<string>("KioskViewOff"));
                Assert.Equal("OK", await hub.Invoke<string>("StartAdvertisement"));
            }
        }

        // 023-08: devices found, version and licence id.
        [Fact]
        public async Task DetectsKioskAndPadAndReportsVersionAndLicence()
        {
            using (var connection = new HubConnection(driver.HubUrl))
            {
                IHubProxy hub = await Connect(connection);
                var found = await hub.Invoke<DetectionResult>("DetectDevices");
                Assert.True(found.KioskFound);
                Assert.True(found.PadFound);
                Assert.False(found.InUse);
                Assert.Equal(typeof(DriverHub).Assembly.GetName().Version.ToString(), await hub.Invoke<string>("Version"));
                string binding = await hub.Invoke<string>("LicenceId");
                Assert.False(string.IsNullOrEmpty(binding));
                Assert.NotEqual(binding, await hub.Invoke<string>("LicenceId", true));
            }
        }

        // 023-09: the store's certificates, filtered by the workstep, and their signature image.
        [Fact]
        public async Task ListsCertificatesAndTheirImage()
        {
            Workstep("filtered", false, "0000");
            using (var connection = new HubConnection(driver.HubUrl))
            {
                IHubProxy hub = await Connect(connection);
                Assert.Contains(await hub.Invoke<List<CertificateInfo>>("GetCertificates"), x => x.Thumbprint == driver.Certificate.Thumbprint && x.IssuedTo == "Test Signer");
                Assert.DoesNotContain(await hub.Invoke<List<CertificateInfo>>("GetCertificates", driver.Ssp.Url, "filtered"), x => x.Thumbprint == driver.Certificate.Thumbprint);
                using (var image = Image.FromStream(new MemoryStream(Convert.FromBase64String(await hub.Invoke<string>("GetCertImage", driver.Certificate.Thumbprint, "sl")))))
                {
                    Assert.Equal(400, image.Width);
                }
                Assert.Null(await hub.Invoke<string>("GetCertImage", "00"));
            }
        }

        // 023-10, 023-13: signing with a certificate answers OK at once and pushes the server's result.
        [Theory]
        [InlineData(false, false, false, 0, "OK")]
        [InlineData(true, true, false, 0, "OK")]
        [InlineData(true, false, false, 1, "ERROR: Authentication required")]
        [InlineData(false, false, true, 1, "ERROR: crlNotChecked")]
        public async Task SignsWithCertificate(bool authentication, bool withESigUrl, bool checkCrl, int code, string message)
        {
            string id = "cert" + authentication + withESigUrl + checkCrl;
            Workstep workstep = Workstep(id, authentication);
            var settings = (SettingsBase)typeof(DriverHub).Assembly.GetType("TeldaBex.Properties.Settings").GetProperty("Default").GetValue(null);
            settings["CheckCrl"] = checkCrl;
            try
            {
                using (var connection = new HubConnection(driver.HubUrl))
                {
                    IHubProxy hub = await Connect(connection);
                    var result = new TaskCompletionSource<string>();
                    hub.On<int, string>("SigningResult", (c, m) => result.TrySetResult(c + ":" + m));
                    Assert.Equal("OK", await hub.Invoke<string>("SignWithCertAuth", id, driver.Certificate.Thumbprint, driver.Ssp.Url, withESigUrl ? driver.Ssp.Url : null, "en"));
                    Assert.Equal(code + ":" + message, await Within(result));
                    Assert.Equal(code == 0 ? 1 : 0, workstep.Signatures.Count);
                }
            }
            finally
            {
                settings["CheckCrl"] = false;
            }
        }

        [Fact]
        public async Task SigningWithUnknownCertificateFails()
        {
            Workstep("missing");
            using (var connection = new HubConnection(driver.HubUrl))
            {
                IHubProxy hub = await Connect(connection);
                var result = new TaskCompletionSource<string>();
                hub.On<int, string>("SigningResult", (c, m) => result.TrySetResult(c + ":" + m));
                Assert.Equal("OK", await hub.Invoke<string>("SignWithCert", "missing", "00", driver.Ssp.Url));
                Assert.Equal("1:ERROR: Certificate not found!", await Within(result));
            }
        }
    }
}
