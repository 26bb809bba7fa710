using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json.Linq;
using quateza.DeviceService.DataTypes.Results;
using quateza.DeviceService.DataTypes.Types;
using quateza.DeviceService.HubLogic;
using quateza.DeviceService.Hubs;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Crypto.Utilities.Digests;
using Xunit;

namespace quateza.DeviceService.Tests
{
    /// <summary>
    /// Hub calls through a real connection (the served SignalR client, long polling). The access
    /// token cannot be made here: LicenseToken's digest, cipher and template are hidden values, so
    /// every call that checks it answers E009; what lies behind it starts behind it.
    /// </summary>
    [Collection("service")]
    public class HubTests
    {
        private readonly Service _service;

        public HubTests(Service service)
        {
            _service = service;
        }

        [Fact]
        public async Task GetInformationAnswersWithoutTokenForThisConnection()
        {
            using (var connection = _service.Connect(out var lifecycle, out _, out _, out _))
            {
                var info = await lifecycle.Invoke<ClientInformationResult_v1>("GetInformation_v1", new { InformationAboutClient = "test" });
                Assert.True(info.Success);
                Assert.Equal(connection.ConnectionId, info.ConnectionId);
                Assert.Equal(22, info.ProtocolLevel);
                Assert.False(info.RemoteChannelInUse);
            }
        }

        [Theory]
        [InlineData("lifecycleHub", "AcquireLock_v2", null)]
        [InlineData("deviceHub", "DetectDevices_v1", "foreign")]
        [InlineData("localResourcesHub", "LookupUserRegistry_v1", "")]
        [InlineData("smartCardHub", "VerifyPin_v1", null)]
        public async Task CallsWithoutValidTokenAreRefused(string hub, string method, string token)
        {
            using (var connection = new HubConnection(_service.Url))
            {
                var proxy = connection.CreateHubProxy(hub);
                await connection.Start();
                if (hub == "smartCardHub") ApplicationLock.Instance.Acquire(connection.ConnectionId);
                try
                {
                    var result = await proxy.Invoke<BaseResult_v1>(method, new { AccessToken = token });
                    Assert.False(result.Success);
                    Assert.Equal("E009", result.Error.Code);
                }
                finally
                {
                    if (hub == "smartCardHub") ApplicationLock.Instance.Release(connection.ConnectionId, true);
                }
            }
        }

        [Fact]
        public async Task NullDocViewElementsReachTheTokenCheck()
        {
            using (_service.Connect(out _, out var device, out _, out _))
            {
                var result = await device.Invoke<BaseResult_v1>("StartDocView_v2", new { AccessToken = "", Elements = new object[] { null } });
                Assert.Equal("E009", result.Error.Code);
            }
        }

        [Theory]
        [InlineData(typeof(DeviceHub), typeof(DeviceLogic))]
        [InlineData(typeof(LocalResourcesHub), typeof(LocalResourcesLogic))]
        public void RemoteChannelParsesEachCallAsTheTypeItsHubTakes(Type hub, Type logic)
        {
            // Over the remote channel LogicInvoker parses the call's JSON as the logic method's
            // parameter type, so a newer version's fields (doc view elements, signing session, pin
            // input) reach the logic only where that type is the hub's.
            foreach (var method in hub.GetMethods().Where(m => m.Name.Contains("_v") && m.GetParameters().Length == 1))
            {
                Assert.Equal(method.GetParameters()[0].ParameterType, logic.GetMethod(method.Name).GetParameters()[1].ParameterType);
            }
        }

        [Fact]
        public async Task PrintStopsAtThePdfLicenceGate()
        {
            using (_service.Connect(out _, out _, out _, out var pdf))
            {
                var error = await Assert.ThrowsAnyAsync<Exception>(() => pdf.Invoke<BaseResult_v1>("PrintPdf_v1", new { Name = "a" }));
                Assert.Contains("PdfLogic", error.Message);
            }
        }

        [Fact]
        public void TrayFormStopsAtTheHiddenDeviceNotificationGuid()
        {
            var error = Assert.Throws<TypeInitializationException>(() => new HostingForm(_service.Url, _service.Url));
            Assert.Equal("DeviceNotifier", error.TypeName);
            Assert.IsType<FormatException>(error.InnerException);
        }

        [Fact]
        public async Task SmartCardCallsRunOnTheTrayFormSoTheyStopWithoutIt()
        {
            using (_service.Connect(out _, out _, out var smartCard, out _))
            {
                var readers = await smartCard.Invoke<BaseResult_v1>("GetAvailableReaders_v1", new { });
                Assert.Equal("E001", readers.Error.Code);
                Assert.Null(Program.GetMainForm());
            }
        }

        [Fact]
        public void SimulatedPadReplaysTheRecordedSignature()
        {
            var pad = new SignatureDeviceControl2("pad", false);
            pad.PerformStartSigningUsingTimeouts(null, null, 0, 0, Binding);
            Thread.Sleep(1500);
            pad.FinishSigning();
            Assert.True(pad.GetSignaturePacketsLength(0) > 10);
            Assert.True(pad.GetSignatureDurationInMilliseconds(0) > 0);
        }

        [Fact]
        public async Task PadEventsReachTheLockOwner()
        {
            using (var connection = _service.Connect(out _, out var deviceHub, out _, out _))
            {
                var shown = new TaskCompletionSource<JObject>();
                deviceHub.On<JObject>("DeviceEvent_v1", e => shown.TrySetResult(e));
                ApplicationLock.Instance.Acquire(connection.ConnectionId);
                try
                {
                    new DeviceLogic(connection.ConnectionId);
                    new PenDeviceControl("pen", false, true).PerformStartSigningUsingTimeouts(null, null, 0, 0, Binding);
                    // Making a control installs the WinForms synchronization context on this thread,
                    // which nothing pumps here.
                    Assert.Same(shown.Task, await Task.WhenAny(shown.Task, Task.Delay(10000)).ConfigureAwait(false));
                    var shownEvent = shown.Task.Result;
                    Assert.Equal("DocViewMonitorActivityChanged", (string)shownEvent["EventName"]);
                    Assert.Equal("True", (string)shownEvent["EventParameter"]);
                    Assert.Equal(connection.ConnectionId, (string)shownEvent["ReceiverConnectionId"]);
                }
                finally
                {
                    ApplicationLock.Instance.Release(connection.ConnectionId, true);
                }
            }
        }

        [Fact]
        public async Task DocViewMonitorIsRefusedToAConnectionWithoutTheLock()
        {
            using (var holder = _service.Connect(out _, out var holderDeviceHub, out _, out _))
            using (_service.Connect(out _, out var deviceHub, out _, out _))
            {
                // Device calls are run on the tray form, whose constructor stops at the hidden
                // device notification guid; one made without it is never shown, so the calls run
                // on the hub's thread.
                var trayForm = FormatterServices.GetUninitializedObject(typeof(EventForwarder));
                GC.SuppressFinalize(trayForm);
                var mainForm = typeof(Program).GetField("_mainForm", BindingFlags.NonPublic | BindingFlags.Static);
                mainForm.SetValue(null, trayForm);
                ApplicationLock.Instance.Acquire(holder.ConnectionId);
                try
                {
                    var hide = new { Device = new { LookupId = "SignotecSigmaLcdStepOver" }, ShowDocViewMonitor = false };
                    var result = await deviceHub.Invoke<BaseResult_v1>("SetShowDocViewWithConfirmationMonitor_v1", hide);
                    Assert.False(result.Success);
                    Assert.Equal("E006", result.Error.Code);
                    Assert.True((await holderDeviceHub.Invoke<BaseResult_v1>("SetShowDocViewWithConfirmationMonitor_v1", hide)).Success);
                }
                finally
                {
                    ApplicationLock.Instance.Release(holder.ConnectionId, true);
                    mainForm.SetValue(null, null);
                }
            }
        }

        private static readonly IBinding Binding = HashBinding.FromData(new byte[] { 1, 2, 3 }, Digest.DigestAlgorithms.Sha256);
    }
}
