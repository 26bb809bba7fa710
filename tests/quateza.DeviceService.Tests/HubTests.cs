using System;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json.Linq;
using quateza.DeviceService.DataTypes.Results;
using quateza.DeviceService.DataTypes.Types;
using quateza.DeviceService.HubLogic;
using quateza.Sdk.Biometric.Signature.Devices;
using Xunit;

namespace quateza.DeviceService.Tests
{
    /// <summary>
    /// Hub calls through a real connection (the served SignalR client, long polling). The access
    /// token cannot be made here: LicenseToken's digest, cipher and template are hidden values, so
    /// every call that checks it answers E009; what lies behind it starts behind it.
    /// </summary>
    public class HubTests : IClassFixture<Service>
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
        public async Task PrintStopsAtThePdfLicenceGate()
        {
            using (_service.Connect(out _, out _, out _, out var pdf))
            {
                var error = await Assert.ThrowsAnyAsync<Exception>(() => pdf.Invoke<BaseResult_v1>("PrintPdf_v1", new { Name = "a" }));
                Assert.Contains("PdfLogic", error.Message);
            }
        }

        [Fact]
        public async Task SmartCardHubNeedsTheLockThenAnswersFixed()
        {
            using (var connection = _service.Connect(out _, out _, out var smartCard, out _))
            {
                var refused = await smartCard.Invoke<JObject>("GetAvailableReaders_v1", new { });
                Assert.Equal("E006", (string)refused["Error"]["Code"]);

                ApplicationLock.Instance.Acquire(connection.ConnectionId);
                try
                {
                    var readers = await smartCard.Invoke<JObject>("GetAvailableReaders_v1", new { });
                    Assert.True((bool)readers["Success"]);
                    Assert.Empty(readers["SmartCardReaders"]);
                    var card = await smartCard.Invoke<BaseResult_v1>("GetCardInformation_v1", new { });
                    Assert.Equal("NoSmartCardManager", card.Error.Code);
                }
                finally
                {
                    ApplicationLock.Instance.Release(connection.ConnectionId, true);
                }
            }
        }

        [Fact]
        public async Task SignatureOnSimulatedPadIsCapturedAndItsEventsReachTheLockOwner()
        {
            using (var connection = _service.Connect(out _, out var deviceHub, out _, out _))
            {
                var ended = new TaskCompletionSource<JObject>();
                deviceHub.On<JObject>("DeviceEvent_v1", e => { if ((string)e["EventName"] == "QuatezaServiceEnded") ended.TrySetResult(e); });
                ApplicationLock.Instance.Acquire(connection.ConnectionId);
                try
                {
                    new DeviceLogic(connection.ConnectionId);
                    SignatureDeviceManager.Initialize();
                    var pad = SignatureDeviceManager.GetOrCreateDevice(new DetectedDevice_v1 { LookupId = "SignotecSigmaLcd" });
                    pad.PerformStartSigningUsingTimeouts(null, null, 0, 0, null);
                    await Task.Delay(1500);
                    Assert.Equal(0, pad.FinishSigning());
                    Assert.True(pad.GetSignaturePacketsLength(0) > 10);

                    var idle = SignatureDeviceManager.GetOrCreateDevice(new DetectedDevice_v1 { LookupId = "Mouse" });
                    idle.PerformStartSigningUsingTimeouts(null, null, 300, 0, null);
                    Assert.Same(ended.Task, await Task.WhenAny(ended.Task, Task.Delay(10000)));
                    Assert.Equal("Mouse", (string)(await ended.Task)["Device"]["LookupId"]);
                    Assert.Equal(connection.ConnectionId, (string)(await ended.Task)["ReceiverConnectionId"]);
                }
                finally
                {
                    SignatureDeviceManager.CancelAllDevices();
                    ApplicationLock.Instance.Release(connection.ConnectionId, true);
                }
            }
        }
    }
}
