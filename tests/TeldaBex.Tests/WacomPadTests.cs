using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNet.SignalR.Client;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Crypto.Utilities.Digests;
using SspServer;
using TeldaBex.SSP.Process;
using Xunit;

namespace TeldaBex.Tests
{
    /// <summary>
    /// The pad (the Wacom stand-in, on which the SDK's test device signs) is attached in this process.
    /// </summary>
    public partial class DriverHubTests
    {
        private static readonly Type WacomDriver = typeof(DriverHub).Assembly.GetType("TeldaBex.WacomDriver");

        private static object Call(string name, params object[] args)
        {
            try
            {
                return WacomDriver.GetMethod(name).Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private static readonly string ProgramFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "023_TeldaBex", "bin", new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Name);

        // 023-01 with the pad attached: the start shows the idle image on the unlicensed pad, whose watermark
        // (hidden text) ends the start before the hub is served.
        [Fact]
        public void StartWithPadEndsAtTheIdleImage()
        {
            using (var program = Process.Start(new ProcessStartInfo("mono", "TeldaBex.exe teldaBex:/w" + DriverFixture.FreePort()) { WorkingDirectory = ProgramFolder, UseShellExecute = false }))
            {
                bool ended = program.WaitForExit(60000);
                if (!ended) program.Kill();
                Assert.True(ended);
            }
        }

        // 023-11: the pad is found; the licence for the pad is asked for at the licence service, whose address
        // needs a hidden suffix (StringResourceCache has no resource), so the signing ends there.
        [Fact]
        public async Task PadSigningStopsAtTheLicence()
        {
            Workstep workstep = Workstep("pad1");
            using (var connection = new HubConnection(driver.HubUrl))
            {
                IHubProxy hub = await Connect(connection);
                var result = new TaskCompletionSource<string>();
                hub.On<int, string>("SigningResult", (c, m) => result.TrySetResult(c + ":" + m));
                Assert.Equal("OK", await hub.Invoke<string>("SignWithPad", "pad1", driver.Ssp.Url, driver.Ssp.Url));
                Assert.Equal("1:ERROR: Object reference not set to an instance of an object", await Within(result));
                Assert.Empty(workstep.Signatures);
            }
        }

        // 023-11 behind the licence: every image sent to or rendered by the unlicensed pad gets the watermark,
        // whose hidden text can't be read; behind it the pad signs as WacomDriver drives it, and CancelPad ends a signing.
        [Fact]
        public async Task PadSignsBehindTheLicence()
        {
            Workstep workstep = Workstep("pad2");
            var ssp = new ProcessWorkstepControllerSoapClient(new BasicHttpBinding(), new EndpointAddress(driver.Ssp.Url));
            string hash = XElement.Parse(ssp.RetrieveDocumentHashForDocumentBinding_v2("pad2", "<hashConfig><hashAlgorithm>Sha256</hashAlgorithm></hashConfig>", "")).Descendants("documentHash").Single().Value;
            IBinding binding = HashBinding.FromHash(Convert.FromBase64String(hash), Digest.DigestAlgorithms.Sha256, 0, 0);
            Assert.True((bool)Call("Connect", false));
            var pad = (WacomSignPadDeviceImplementation)WacomDriver.GetField("wacomSignPad", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Call("ClearSignatures");
            Assert.Throws<NullReferenceException>(() => Call("NoTimeoutsWithClickableAreasAndBackgroundImage", binding));

            var accept = new ClickableArea { Name = "Accept", NeedsSignatureData = true, Area = new Rectangle(337, 420, 130, 42) };
            var accepted = new TaskCompletionSource<int>();
            accept.AreaClicked += (sender, area) => accepted.TrySetResult(pad.FinishSigning());
            pad.PerformStartSigning(null, new[] { accept }, binding);
            Assert.Equal(0, await Within(accepted));
            Assert.True((bool)WacomDriver.GetProperty("AnySignatures").GetValue(null));
            Assert.Throws<NullReferenceException>(() => Call("GetSignatureImage", 0, new Size(400, 200)));
            string image;
            using (Bitmap bitmap = pad.GetCapturedSignatures().RenderCapturedSignatureOnly(0, new Size(400, 200), 2, PressureMode.None, RenderQuality.High, Color.Blue, Color.Transparent))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                image = Convert.ToBase64String(stream.ToArray());
            }
            string signature = new XElement("signature", new XElement("image", image), new XElement("sigData", Call("GetSignatureXml", 0))).ToString();
            Assert.Equal("true", (string)XElement.Parse(ssp.SignWorkstepDocument_v2("pad2", signature, "")).Element("Result"));
            Assert.StartsWith("<EncryptedSignatureDataContainer", Assert.Single(workstep.Signatures));

            using (var connection = new HubConnection(driver.HubUrl))
            {
                IHubProxy hub = await Connect(connection);
                // no confirm area, so the replay can't finish this signing before the cancel arrives
                pad.PerformStartSigning(null, new ClickableArea[0], binding);
                await hub.Invoke("CancelPad");
            }
            Assert.Equal(States.Idle, pad.State);
            await Task.Delay(500);
            Assert.Equal(1, pad.GetCapturedSignaturesCount());
        }
    }
}
