using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.XPath;
using log4net.Appender;
using log4net.Config;
using quateza.client.Classes.Sop.Client;
using quateza.client.Classes.Sop.ServiceTypes;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Exceptions;
using Xunit;

public class ChannelTests : ClientTest
{
    // The other end of the user's pipe (the name PipeConnection gives it, as the stand-in of stubs/NamedPipes
    // maps it): a test peer framing messages as 042's packets, each answered with the zero byte PipeConnection
    // waits for.
    sealed class Peer : IDisposable
    {
        readonly NamedPipeServerStream pipe = new NamedPipeServerStream(StringResolver.GetString(-378098616) + UserFolder.GetUserFolderName());
        readonly Task connected;

        public Peer() { connected = pipe.WaitForConnectionAsync(); }

        public Message Receive()
        {
            Assert.True(connected.Wait(5000));
            var packets = new ChannelPacketList(16384);
            var buffer = new byte[16384];
            ChannelPacketList sequence;
            do
            {
                int read = pipe.Read(buffer, 0, buffer.Length);
                pipe.WriteByte(0);
                packets.Add(new ChannelPacket(buffer, read));
            }
            while ((sequence = packets.FindFirstCompleteSequence()) == null);
            return new Message(sequence.GetData(), 0, sequence[0].Type);
        }

        public void Send(short type, params DataType[] content)
        {
            Assert.True(connected.Wait(5000));
            var packets = new ChannelPacketList(16384);
            packets.AddMessage(new Message(content, type), ChannelPacketList.GetNextMsgIdServerSide());
            foreach (ChannelPacket packet in packets)
            {
                byte[] bytes = packet.ToByte();
                pipe.Write(bytes, 0, bytes.Length);
                Assert.Equal(0, pipe.ReadByte());
            }
        }

        // answers one command of the client with a reply, and gives the command's content
        public List<DataType> Answer(params DataType[] reply)
        {
            List<DataType> request = Receive().Content;
            Send(-2, reply);
            return request;
        }

        public void Dispose() => pipe.Dispose();
    }

    static DataType Text(string s) => new Utf8StringDataType(s);

    static ClickableArea Area(int name, ManualResetEvent clicked)
    {
        var area = new ClickableArea { Name = StringResolver.GetString(name) };
        area.AreaClicked += (s, a) => clicked.Set();
        return area;
    }

    // Signing on the remote pad against a peer that takes the task, answers the polls in turn and then the close
    // that follows the pad's decision; gives the task as sent.
    static List<DataType> Sign(PadDeviceReader reader, ManualResetEvent accepted, ManualResetEvent canceled, params DataType[][] polls)
    {
        reader.Size = new Size(40, 20);
        using (var peer = new Peer())
        {
            var start = Task.Run(() => reader.PerformStartSigning(null, new[] { Area(-378122650, accepted), Area(-378122639, canceled) }, null));
            List<DataType> task = peer.Answer();
            Assert.True(start.Wait(5000));
            foreach (DataType[] poll in polls)
                Assert.Equal(StringResolver.GetString(-378136372), peer.Answer(poll)[0].GetValue());
            Assert.Equal(StringResolver.GetString(-378136151), peer.Answer()[0].GetValue());
            return task;
        }
    }

    // Job 022-36: the remote pad ("idUsbCape" in the connection list) stops at the device setting read for every
    // connection (under the hidden root). Behind it, the control that type maps to, as the main window takes it:
    // the status poll, then a sign task sent to the peer with the SDK's (refused) licence state, polled until the
    // peer returns the pad's signature, which clicks the accept area and is drawn where it sat on the pad. Every
    // command goes by its hidden name.
    [Fact]
    public void RemotePadSendsItsTaskWithTheRefusedLicenceAndTakesTheSignature()
    {
        AppConfiguration.LoadGlobalConfig();
        XmlDocument tablet = AppConfiguration.GlobalTablet;
        AppConfiguration.GlobalTablet = new XmlDocument();
        AppConfiguration.GlobalTablet.LoadXml("<Configuration><ConnectionList><Connection type='idUsbCape'><Name>Remote</Name></Connection></ConnectionList></Configuration>");
        Assert.Throws<XPathException>(() => SignaturePadManager.StartSession("Remote"));
        AppConfiguration.GlobalTablet = tablet;
        var reader = new PadDeviceReader(true);
        Assert.Throws<WrappedApplicationException>(() => PadDeviceReader.GetConnectionStatus());
        using (var peer = new Peer())
        {
            var status = Task.Run(() => PadDeviceReader.GetConnectionStatus());
            Assert.Equal(StringResolver.GetString(-378136360), peer.Answer(new BoolDataType(true), Text("token"), Text("signer"))[0].GetValue());
            peer.Answer();
            Assert.Equal("signer", status.Result.GetMessage());
        }
        var accepted = new ManualResetEvent(false);
        string signature = SignatureDataContainer.FromSignaturePackets(new[] { new SignaturePacket(), new SignaturePacket() }).Encrypt().ToXmlDocument().OuterXml;
        var image = new System.IO.MemoryStream();
        new Bitmap(4, 2).Save(image, ImageFormat.Png);
        List<DataType> task = Sign(reader, accepted, new ManualResetEvent(false), new DataType[] { new BoolDataType(false), Text(signature), new ByteArrayDataType(image.ToArray()),
            new SignedFloat64DataType(10), new SignedFloat64DataType(5), new SignedFloat64DataType(5), new SignedFloat64DataType(2.5), new SignedFloat64DataType(2), new SignedFloat64DataType(1) });
        Assert.Equal(StringResolver.GetString(-378136516), task[0].GetValue());
        Assert.False((bool)task[4].GetValue());
        Assert.Equal(40, task[7].GetValue());
        Assert.True(accepted.WaitOne(5000));
        Assert.Equal(0, reader.FinishSigning());
        Assert.Equal(new Size(20, 10), reader.RenderCapturedSignatureOnly(0, new Size(20, 10), 1, PressureMode.Simulate, RenderQuality.UltraHigh, Color.Black, Color.White).Size);
    }

    // The pad's answers: no result yet keeps the polling going, the pad's cancel clicks the cancel area and
    // leaves no signature; a command outside a connection is refused.
    [Fact]
    public void RemotePadPollsUntilThePadCancels()
    {
        var canceled = new ManualResetEvent(false);
        var reader = new PadDeviceReader(true);
        Sign(reader, new ManualResetEvent(false), canceled, new DataType[] { new BoolDataType(false) }, new DataType[] { new BoolDataType(true) });
        Assert.True(canceled.WaitOne(5000));
        Assert.Equal(-1, reader.FinishSigning());
        Assert.Throws<ApplicationException>(() => new TransportClient().Ping());
    }

    // A control made while the pad signs (another window's) leaves the polling with the signing control, whose
    // cancel area the pad's cancel clicks.
    [Fact]
    public void RemotePadKeepsPollingForTheSigningControl()
    {
        var canceled = new ManualResetEvent(false);
        var reader = new PadDeviceReader(true) { Size = new Size(40, 20) };
        using (var peer = new Peer())
        {
            var start = Task.Run(() => reader.PerformStartSigning(null, new[] { Area(-378122650, new ManualResetEvent(false)), Area(-378122639, canceled) }, null));
            peer.Answer();
            Assert.True(start.Wait(5000));
            new PadDeviceReader(true);
            Assert.True(Task.Run(() => peer.Answer(new BoolDataType(true))).Wait(5000));
            peer.Answer();
        }
        Assert.True(canceled.WaitOne(5000));
    }

    // The reply rules of the pad's transport: a reply of type -2 is the result, -3 carries the peer's one error
    // text, anything else breaks the protocol.
    [Theory]
    [InlineData(-3, 1, typeof(TransportClient.ServerErrorException))]
    [InlineData(-3, 2, typeof(SignificantTransportProtocolException))]
    [InlineData(-4, 1, typeof(SignificantTransportProtocolException))]
    public void TransportTakesOnlyResultsAndSingleErrors(short type, int texts, Type error)
    {
        using (var peer = new Peer())
        {
            var client = new TransportClient();
            client.Open();
            var ping = Task.Run(() => client.Ping());
            peer.Receive();
            peer.Send(type, Enumerable.Repeat(Text("failed"), texts).ToArray());
            Assert.IsType(error, Assert.Throws<AggregateException>(() => ping.Wait(5000)).InnerException);
        }
    }

    sealed class Host : SignatureSessionHandler.ISignatureSessionHost
    {
        public readonly List<string> Calls = new List<string>();
        public void StartSigning(int sessionId, SignTaskDescription description) => Calls.Add("start " + sessionId + " " + description.IsLicensed + " " + description.SigningAreaInPixelsFromUpperLeft.Width);
        public void OnSessionClosed() => Calls.Add("closed");
        public void CancelSigning() => Calls.Add("cancel");
        public SignatureSessionHandler.SignatureCaptureResult CaptureSignature() => new SignatureSessionHandler.SignatureCaptureResult { IsSigned = true, Title = "<sig/>", SignatureData = new byte[] { 1 }, RealSize = new SignatureRealSize() };
        public SignTaskHandler.TaskStatusInfo GetSignerInfo()
        {
            var info = new SignTaskHandler.TaskStatusInfo();
            info.SetSuccess(true);
            info.SetValue("token");
            info.SetMessage("signer");
            return info;
        }
    }

    static void Stop(SignatureSessionHandler session) => ((WorkerThread)typeof(SignatureSessionHandler).GetField("workerThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(session)).Stop(2000);

    // Job 022-38: the session server makes its pipe with an access rule for the user's account, and Mono has no
    // account id (WindowsIdentity.User): it logs that and tries again, and no client finds the pipe.
    [Fact]
    public void SessionServerStopsAtTheUsersAccountId()
    {
        var memory = new MemoryAppender();
        BasicConfigurator.Configure(memory);
        var session = new SignatureSessionHandler(new Host());
        session.Start();
        Thread.Sleep(300);
        Stop(session);
        Assert.Contains(memory.GetEvents(), e => e.ExceptionObject is NotImplementedException && e.ExceptionObject.StackTrace.Contains("CreatePipeServer"));
        Assert.Throws<WrappedApplicationException>(() => new TransportClient().Open());
    }

    // Behind that stop, on a connected pipe: the session answers each operation, a failed one with its error
    // text (-3), and a keep-alive closes the channel.
    static List<string> Session(Action<Peer> client)
    {
        var host = new Host();
        var session = new SignatureSessionHandler(host);
        using (var peer = new Peer())
        {
            PipeConnection end = PipeConnection.OpenFile(UserFolder.GetUserFolderName(), 16384);
            typeof(SignatureSessionHandler).GetField("pipe", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(session, end);
            session.Start();
            client(peer);
            Stop(session);
        }
        return host.Calls;
    }

    static List<DataType> Call(Peer peer, params DataType[] request)
    {
        peer.Send(-1, request);
        Message reply = peer.Receive();
        return reply.Content.Prepend(new SignedInt32DataType(reply.GetTypeId())).ToList();
    }

    [Fact]
    public void SessionServesItsOperations()
    {
        List<string> calls = Session(peer =>
        {
            Assert.Equal(new object[] { -2 }, Call(peer, Text(OperationId.INITIALIZE), new SignedInt32DataType(7), Text(""), new ByteArrayDataType(new byte[] { 1 }), new BoolDataType(false),
                new SignedInt32DataType(0), new SignedInt32DataType(0), new SignedInt32DataType(40), new SignedInt32DataType(20), new ByteArrayDataType(new byte[] { 2 })).Select(d => d.GetValue()));
            Assert.Equal(new object[] { -2, true, "<sig/>", new byte[] { 1 } }, Call(peer, Text(OperationId.CONSENT_DIALOG)).Take(4).Select(d => d.GetValue()));
            Assert.Equal(new object[] { -2, true, "token", "signer" }, Call(peer, Text(OperationId.MSPOS_DIALOG)).Select(d => d.GetValue()));
            Call(peer, Text(OperationId.RELEASE));
            Call(peer, Text(OperationId.SIGNOFFLINE_KEEP_ALIVE));
        });
        Assert.Equal(new[] { "start 7 False 40", "cancel", "closed" }, calls);
    }

    [Theory]
    [InlineData("SHUTDOWN", "not supported")]
    [InlineData(OperationId.INITIALIZE, "ArgumentOutOfRange")]
    public void SessionAnswersAFailedOperationWithItsError(string operation, string error)
    {
        List<string> calls = Session(peer =>
        {
            List<DataType> reply = Call(peer, Text(operation));
            Assert.Equal(-3, reply[0].GetValue());
            Assert.Contains(error, (string)reply[1].GetValue());
            Call(peer, Text(OperationId.SIGNOFFLINE_KEEP_ALIVE));
        });
        Assert.Equal(new[] { "closed" }, calls);
    }

    [Fact]
    public void SessionClosesOnAMessageWithoutOperation()
    {
        Assert.Equal(new[] { "closed" }, Session(peer => { peer.Send(-1, new BoolDataType(true)); Thread.Sleep(300); }));
    }

    sealed class Callbacks : SignTaskHandler.ISignTaskCallbacks
    {
        public readonly List<string> Calls = new List<string>();
        public bool Accept;
        public SignTaskHandler Channel;
        public void SubmitSignResult(SetSignTaskResultParameterObject result) => Calls.Add("result " + result.token);
        public void CancelTask() => Calls.Add("cancel");
        public KeyValuePair<int, SignTaskDescription> GetCurrentDescription() => new KeyValuePair<int, SignTaskDescription>(5, new SignTaskDescription());
        public void NotifyAcceptancePending()
        {
            Calls.Add("pending");
            if (Channel == null)
                SignTaskHandler.SetAllAcceptance(Accept);
            else
                Channel.SetAcceptance(Accept);
        }
        public void NotifyAcceptanceFinished() { }
        public void NotifyStateChanged() { }
    }

    // A channel written in the test: it hands over the task data and the requests queued, and keeps the answers.
    sealed class TestChannel : SignTaskHandler
    {
        readonly Queue<SignTaskMessage> Requests = new Queue<SignTaskMessage>();
        public readonly List<string> Answers = new List<string>();
        public bool Acceptance;

        public TestChannel() : base("TestChannel", "Test") { }

        public void Queue(int command, string payload) => Requests.Enqueue(new SignTaskMessage { Id = Requests.Count, Command = command, Payload = Encoding.UTF8.GetBytes(payload) });
        public string Handle(int command, string payload, out bool finished) => HandleRequest(payload, command, out finished);
        protected override void Cancel() { }
        protected override void Prepare() { }
        protected override string GetTaskData() => "task";
        protected override bool RequiresAcceptance() => Acceptance;
        protected override SignTaskMessage ReceiveMessage()
        {
            return Requests.Dequeue();
        }
        protected override void SendMessage(SignTaskMessage message) => Answers.Add(Encoding.UTF8.GetString(message.Payload));
    }

    static SignTaskHandler Local => ((List<SignTaskHandler>)typeof(SignTaskHandler).GetField("Handlers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))[0];

    static bool Reaches(Func<bool> condition) => SpinWait.SpinUntil(condition, 5000);

    // A program on this machine: it connects to the local channel's pipe and sends frames of Id, Command, payload
    // length (Int32s, little-endian) and payload, the first one carrying the task.
    static NamedPipeClientStream Sender(string task)
    {
        var pipe = new NamedPipeClientStream(UserFolder.GetUserFolderName() + "-signtask");
        pipe.Connect(5000);
        Send(pipe, 0, task);
        Assert.True(Reaches(() => SignTaskHandler.GetCurrentStatus().GetValue() == task));
        return pipe;
    }

    static void Send(NamedPipeClientStream pipe, int command, string payload)
    {
        var writer = new BinaryWriter(pipe);
        byte[] bytes = Encoding.UTF8.GetBytes(payload);
        writer.Write(command + 10);
        writer.Write(command);
        writer.Write(bytes.Length);
        writer.Write(bytes);
        writer.Flush();
    }

    // sends a command and gives the answer, a Response (5) to the command's Id
    static string Request(NamedPipeClientStream pipe, int command, string payload)
    {
        Send(pipe, command, payload);
        var reader = new BinaryReader(pipe);
        Assert.Equal(new[] { command + 10, 5 }, new[] { reader.ReadInt32(), reader.ReadInt32() });
        return Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
    }

    // Job 022-37: serving sign tasks starts the local and the Bluetooth channel (a stand-in: no phone) and the
    // radio watch (no radio). A program on this machine sends a task over the local pipe: the channel runs with
    // it, the user accepts, the task's commands are answered, and after Finish the channels start again.
    [Fact]
    public void LocalProgramSendsASignTask()
    {
        var callbacks = new Callbacks { Accept = true };
        SignTaskHandler.StartAll("token", callbacks, true);
        Assert.False(RadioStateMonitor.IsRadioOn());
        using (var sender = Sender("task"))
        {
            Assert.Equal("-378138707", Request(sender, 0, "tok"));
            Assert.Contains("\"HasDescription\":true", Request(sender, 2, "{\"returnDescription\":false}"));
            Assert.Contains("\"Result\":\"t\"", Request(sender, 3, "{\"token\":\"t\"}"));
            Assert.Contains("\"Success\":true", Request(sender, 1, ""));
        }
        Assert.True(Reaches(() => Local.GetState() == HandlerState.Starting));
        SignTaskHandler.StopAll("test", true);
        Assert.Equal(new[] { "pending", "result t" }, callbacks.Calls);
    }

    // A sender that leaves mid-session: the channel starts again; stopped while it waits, its wait ends as
    // canceled and it is idle and takes no sender.
    [Fact]
    public void LocalChannelRestartsWhenTheSenderLeaves()
    {
        var memory = new MemoryAppender();
        BasicConfigurator.Configure(memory);
        SignTaskHandler.StartAll("token", new Callbacks(), false);
        Sender("task").Dispose();
        Assert.True(Reaches(() => Local.GetState() == HandlerState.Starting));
        SignTaskHandler.StopAll("test", false);
        Assert.True(Reaches(() => memory.GetEvents().Any(e => e.LoggerName == "LocalSignTaskHandler" && e.RenderedMessage == "Task handling canceled")));
        Assert.Equal(HandlerState.Idle, Local.GetState());
        Assert.Throws<TimeoutException>(() => new NamedPipeClientStream(UserFolder.GetUserFolderName() + "-signtask").Connect(300));
    }

    // The commands of a sign task, after the request was accepted and before: each answer is JSON, a failure an
    // error object, and only Finish ends the session.
    [Theory]
    [InlineData(1, "", true, "\"Success\":true")]
    [InlineData(2, "{\"returnDescription\":false}", true, "\"HasDescription\":true,\"Description\":null,\"CreationTicks\":5")]
    [InlineData(2, "{\"returnDescription\":false}", false, "Request was not accepted")]
    [InlineData(3, "{\"token\":\"t\"}", true, "\"Result\":\"t\"", "result t")]
    [InlineData(4, "{\"token\":\"t\"}", true, "\"Result\":\"t\"", "cancel")]
    [InlineData(4, "{\"token\":\"t\"}", false, "\"Code\":\"-378139014\"")]
    [InlineData(9, "", true, "Subject(command) '9' not recognized")]
    public void SignTaskCommandsAnswerInJson(int command, string payload, bool accepted, string answer, params string[] calls)
    {
        var callbacks = new Callbacks();
        var channel = new TestChannel();
        typeof(SignTaskHandler).GetField("callbacks", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(channel, callbacks);
        channel.SetAcceptance(accepted);
        Assert.Contains(answer, channel.Handle(command, payload, out bool finished));
        Assert.Equal(command == 1, finished);
        Assert.Equal(calls, callbacks.Calls);
    }

    // A task whose channel asks for acceptance: the user is asked once per token; a refusal ends the session.
    [Theory]
    [InlineData(true, "-378138707|-378138707|{\"Success\":true,\"Error\":null,\"Result\":\"\"}", "pending")]
    [InlineData(false, "-378138640", "pending")]
    public void SignTaskAcceptanceIsAskedOncePerToken(bool accept, string answers, string calls)
    {
        var callbacks = new Callbacks { Accept = accept };
        SignTaskHandler.StartAll("token", callbacks, false);
        var channel = new TestChannel { Acceptance = true };
        callbacks.Channel = channel;
        channel.Queue(0, "tok");
        channel.Queue(0, "TOK");
        channel.Queue(1, "");
        channel.Start("token", callbacks);
        Thread.Sleep(500);
        SignTaskHandler.StopAll("test", true);
        Assert.Equal(answers.Split('|'), channel.Answers);
        Assert.Equal(new[] { calls }, callbacks.Calls);
    }
}
