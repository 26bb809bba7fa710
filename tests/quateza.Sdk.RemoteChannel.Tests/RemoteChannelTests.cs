using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Exceptions;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Licensing.ChallengeResponse;
using quateza.Sdk.RemoteChannel;
using quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel;
using quateza.Sdk.Utilities.NamedPipes;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;
using VirtualChannel;
using Xunit;

namespace quateza.Sdk.RemoteChannel.Tests
{
    // The server side (AbstractRemoteChannel) talks over the virtual-channel stand-in to the endpoint
    // stand-in (PadEndpoint, a RemoteChannelClientSide on the channel's named pipe).
    public class RemoteChannelTests : IDisposable
    {
        private readonly string _name = "rc-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly PadEndpoint _endpoint;
        private readonly VirtualChannelRemoteChannel _channel;
        private bool _opened;

        public RemoteChannelTests()
        {
            _endpoint = new PadEndpoint(_name);
            _channel = new VirtualChannelRemoteChannel(new VirtualChannelHost(_name));
        }

        private void Open(int protocolVersion = 21)
        {
            _opened = true;
            _endpoint.ProtocolVersion = protocolVersion;
            var open = Task.Run(() => _channel.Open());
            _endpoint.Start();
            open.Wait();
        }

        public void Dispose()
        {
            _channel.Close();
            Assert.True(!_opened || _endpoint.SessionEnded.WaitOne(5000));
        }

        [Fact] // 042-02
        public void HandshakeGivesTheClientProtocolAndOptions()
        {
            Open();
            Assert.True(_channel.IsOpen());
            Assert.Equal(new object[] { 21, "stand-in SDK", "stand-in components", false, false, 1 },
                new object[] { _channel.ProtocolVersion, _channel.ClientSdkVersion, _channel.ClientComponentsVersion, _channel.ReturnsRawData, _channel.UseZLlibCompressedByteArrays, _channel.ChunkMultiplier });
            Assert.Throws<RemoteChannelProtocolException>(() => _channel.CheckProtocolVersion(22));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(5)]
        [InlineData(21)]
        public void ConnectToDeviceSendsTheMissingLicenceAndIsRefused(int protocolVersion)
        {
            Open(protocolVersion);
            Assert.Equal("License has no signing module", Assert.Throws<RemoteChannelProtocolException>(() => _channel.ConnectToDevice()).Message);
            if (protocolVersion < 7)
                Assert.StartsWith("This method was added in version 7", Assert.Throws<RemoteChannelProtocolException>(() => _channel.ConnectToDevice(true)).Message);
        }

        [Fact]
        public void ChallengeIsMadeFromTheClientsMachineAndUser()
        {
            Open();
            Assert.Equal(ChallengeResponseLicense.CreateChallenge(1, Environment.UserName, Environment.MachineName), _channel.CreateChallenge()[0]);
        }

        [Fact]
        public void RemoteErrorsWrongResultsAndTimeoutsAreThrown()
        {
            Open();
            _endpoint.Methods["slow"] = a => { Thread.Sleep(500); return new DataType[] { new VoidDataType() }; };
            _endpoint.Methods["inconsistent"] = a => throw new ApplicationException(SignatureDataIsInconsistentException.MESSAGE);
            Assert.Equal("nothing", Assert.Throws<RemoteChannelProtocolRemoteMethodException>(() => _channel.CallMethod("nothing", null, typeof(VoidDataType))).MethodName);
            Assert.Throws<SignatureDataIsInconsistentException>(() => _channel.CallMethod("inconsistent", null, typeof(VoidDataType)));
            Assert.Throws<RemoteChannelProtocolException>(() => _channel.CallMethod("RemoteChannelCommands.Handshake", null, typeof(BoolDataType)));
            Assert.Throws<RemoteChannelProtocolException>(() => _channel.CallMethod("slow", null, new[] { typeof(VoidDataType) }, 100));
            Assert.Equal(21, _channel.CallMethod("1365137646", null, typeof(SignedInt32DataType), typeof(Utf8StringDataType), typeof(Utf8StringDataType))[0]);
        }

        [Fact] // 042-01, 042-07
        public void PadOnTheEndpointAnswersTheDeviceCallsAndEvents()
        {
            Open();
            _endpoint.Signatures.Add(Signature());
            _endpoint.Signatures.Add(Signature());
            var pad = new RemoteChannelDeviceImplementation(null, _channel);
            var started = new ManualResetEvent(false);
            var errors = new ManualResetEvent(false);
            pad.SignatureStarted += sender => started.Set();
            pad.DeviceCommunicationError += (sender, error) => errors.Set();
            Assert.NotNull(pad.PerformGetDeviceInformation());
            Assert.Equal(2, pad.FinishSigning());
            Assert.True(pad.IsDeviceConnected());
            _endpoint.RaiseEvent(new Utf8StringDataType("SignatureStartedByClient"));
            _endpoint.RaiseEvent(new Utf8StringDataType("Unheard"));
            Assert.True(started.WaitOne(5000) && errors.WaitOne(5000));
        }

        private static SignatureDataContainer Signature()
        {
            var signature = SignatureDataContainer.FromSignaturePackets(new[] { new SignaturePacket { X = 100, Y = 50, Pressure = 80 }, new SignaturePacket { X = 300, Y = 150, Pressure = 90, Time = 700 } });
            signature.DeviceInformation.SignatureArea.Location = Point.Empty;
            signature.DeviceInformation.SignatureArea.Size = new Size(1000, 500);
            signature.DeviceInformation.PhysicalSizeInMetricUnit = new Size(100, 50);
            return signature;
        }

        [Fact] // 042-01: the real size of a signature, asked the way of protocols below 9
        public void SignatureSizeIsTheEndpointsStoredSignatureSize()
        {
            Open(8);
            _endpoint.Signatures.Add(Signature());
            var expected = _endpoint.Signatures[0].SignatureRealSize;
            var size = new RemoteChannelDeviceImplementation(null, _channel).GetRealSizeInformationOfSignature(0);
            Assert.Equal(new object[] { expected.MetricUnit, expected.PhysicalPosition, expected.PhysicalSize, SizeF.Empty },
                new object[] { size.MetricUnit, size.PhysicalPosition, size.PhysicalSize, size.DevicePhysicalSize });
        }

        [Fact] // 042-01: below protocol 13 the pad's name is its type identifier
        public void DeviceNameIsTheEndpointPadsName()
        {
            Open(12);
            _endpoint.Name = "SignatureCaptureScreen";
            var pad = new RemoteChannelDeviceImplementation(null, _channel);
            Assert.Equal("SignatureCaptureScreen", pad.FriendlyName);
            Assert.True(pad.IsScreenDevice);
        }

        [Fact]
        public void MonitorAndPacketLengthNeedTheirProtocolVersions()
        {
            Open(19);
            var pad = new RemoteChannelDeviceImplementation(null, _channel);
            Assert.Equal("", pad.MonitorFriendlyName);
            Assert.StartsWith("This method was added in version 20", Assert.Throws<RemoteChannelProtocolException>(() => pad.GetSignaturePacketsLength(0)).Message);
        }

        [Fact] // 042-01, 042-07: 028's calls name their methods through StringResourceCache, which has no resource here
        public void CallsNamedByStringResourceCacheStopBeforeTheEndpoint()
        {
            Open();
            _endpoint.Signatures.Add(Signature());
            var pad = new RemoteChannelDeviceImplementation(null, _channel);
            var page = new Bitmap(8, 4);
            foreach (var call in new Action[] {
                () => pad.GetRealSizeInformationOfSignature(0), () => pad.FriendlyName.ToString(), () => pad.MonitorFriendlyName.ToString(),
                () => pad.GetSignaturePacketsLength(0), () => pad.StepOverSetNextSignatureDocMode(page, new Rectangle(1, 1, 4, 2), "sign"),
                () => pad.StepOverViewDocPageBegin(32, 1, 2, true, false, true, true), () => pad.StepOverViewDocPageLoadChunk(0, new byte[32]),
                () => pad.StepOverViewDocPageEnd(), () => pad.SetClientConfiguration("<Configuration/>") })
                Assert.Contains("StringResourceCache", Assert.Throws<NullReferenceException>(call).StackTrace);
            Assert.Equal(States.Disconnected, pad.State);
            Assert.True(pad.IsDeviceConnected());
        }

        [Fact] // 042-01
        public void CitrixChannelNeedsTheWindowsDriver()
        {
            Assert.Throws<TypeInitializationException>(() => CitrixRemoteChannel.INSTANCE.Open());
        }

        [Fact] // 042-03, 042-04
        public void ClosingTheChannelEndsTheEndpointSession()
        {
            Open();
            _channel.Close();
            Assert.False(_channel.IsOpen());
            Assert.True(_endpoint.SessionEnded.WaitOne(5000));
            Assert.Throws<RemoteChannelProtocolException>(() => _channel.CallMethod("RemoteChannelCommands.Handshake", null, typeof(VoidDataType)));
        }

        [Fact] // 042-05
        public void PipeFramesAreAcknowledgedAndALostPeerIsTold()
        {
            Assert.Throws<NamedPipeMissingException>(() => SyncNamedPipe.ConnectToPipe(_name, 64));
            var server = SyncNamedPipe.Create(_name, 64);
            var echo = Task.Run(() => { server.WaitForClientConnection(); server.Write(server.Read()); });
            var client = SyncNamedPipe.ConnectToPipe(_name, 64);
            client.Write(new byte[] { 1, 2, 3 });
            Assert.Equal(new byte[] { 1, 2, 3 }, client.Read());
            echo.Wait();
            Assert.Throws<ApplicationException>(() => client.Write(new byte[65]));
            server.Close();
            Assert.Throws<NamedPipeConnectionLostException>(() => client.Read());
            client.Close();
        }

        [Fact] // 042-06
        public void MessageIsSplitIntoPacketsAndJoinedInAnyOrder()
        {
            var data = Enumerable.Range(0, 40000).Select(i => (byte)i).ToArray();
            var packets = new ChannelPacketList(4096);
            packets.AddMessage(new Message(new DataType[] { new ByteArrayDataType(data) }, -1), ChannelPacketList.GetNextMsgIdServerSide());
            Assert.Equal(10, packets.Count);
            var received = new ChannelPacketList(int.MaxValue);
            foreach (var packet in packets.AsEnumerable().Reverse().Skip(1))
                received.Add(new ChannelPacket(packet.ToByte(), packet.Size));
            Assert.Null(received.FindFirstCompleteSequence());
            received.Add(packets.Last());
            var message = new Message(received.FindFirstCompleteSequence().GetData(), 0, -1);
            Assert.Equal(data, message.Content[0].GetValue());
        }
    }
}
