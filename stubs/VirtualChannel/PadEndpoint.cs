// Stand-in for the endpoint's remote signature-pad service (the client end that a RemoteChannelDevice in the
// terminal-server session talks to). Written from the server side's calls (AbstractRemoteChannel,
// RemoteChannelDeviceImplementation): it is a RemoteChannelClientSide on the channel's pipe and answers the
// handshake, the licence flag and challenge, device information, the pad's type name, whether it is
// connected, and the count and size of the signatures it was given, from its Name, State and Signatures.
// Calls named by 042's hidden-string table are answered under their placeholders (the ids as text), calls
// that no file names under the SDK's own member names. The calls whose names 028's StringResourceCache hides
// (StepOver page, signature size from version 9, device and monitor name, packet length, screen and signing
// screens) never reach it: that resolver stops without its resource. Methods can be added or replaced; an
// exception thrown by a method goes back as the remote error text.
using System;
using System.Collections.Generic;
using System.Threading;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.RemoteChannel;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace VirtualChannel
{
    public class PadEndpoint : RemoteChannelClientSide
    {
        public readonly Dictionary<string, Func<List<DataType>, DataType[]>> Methods;
        public readonly ManualResetEvent Connected = new ManualResetEvent(false);
        public readonly ManualResetEvent SessionEnded = new ManualResetEvent(false);
        public Exception LastError;
        public int ProtocolVersion = 21;
        public string Name = "Remote stand-in pad";
        public States State = States.Idle;
        public readonly List<SignatureDataContainer> Signatures = new List<SignatureDataContainer>();

        public PadEndpoint(string channelName, int bufferSize = 16384)
            : base(channelName, bufferSize)
        {
            Methods = new Dictionary<string, Func<List<DataType>, DataType[]>>
            {
                { "RemoteChannelCommands.Handshake", a => Void() },
                { "1365137646", a => new DataType[] { new SignedInt32DataType(ProtocolVersion), new Utf8StringDataType("stand-in SDK"), new Utf8StringDataType("stand-in components") } },
                { "RemoteChannelCommands2.ProposeProtocolEnhancements", a => Void() },
                { "IStepOverSignPad::isInputDataAvailable", a => new DataType[] { new BoolDataType(false) } },
                { "IStepOverSignPad::getSignature", a => new DataType[] { new BoolDataType(false), new SignedInt32DataType(1) } },
                // licence flag (ExchangeTwoBools, ExchangeBool; QueryWithFlag for version 1): the pad works only for a licensed server
                { "1365138872", a => new DataType[] { new BoolDataType((bool)a[1].GetValue()) } },
                { "1365138022", a => new DataType[] { new BoolDataType((bool)a[1].GetValue()) } },
                // licence challenge: empty challenge, machine and user name
                { "1365138097", a => new DataType[] { new Utf8StringDataType(""), new Utf8StringDataType(Environment.MachineName), new Utf8StringDataType(""), new Utf8StringDataType(Environment.UserName), new Utf8StringDataType("") } },
                { "1365138136", a => new DataType[] { new Utf8StringDataType(new DeviceInformation().ToXmlDocument().OuterXml) } },
                { "1365138085", a => new DataType[] { new SignedInt32DataType(Signatures.Count) } },
                { "1365138461", a => new DataType[] { new Utf8StringDataType(Name) } },
                { "1365136174", a => new DataType[] { new BoolDataType(State != States.Disconnected) } },
                // real size of a stored signature (before version 9): unit, position and size
                { "1365138724", a => RealSize(Signatures[(int)a[1].GetValue()].SignatureRealSize) },
            };
        }

        private static DataType[] RealSize(SignatureRealSize size)
        {
            return new DataType[] { new SignedInt32DataType((int)size.MetricUnit), new SignedFloat64DataType(size.PhysicalPosition.X), new SignedFloat64DataType(size.PhysicalPosition.Y),
                new SignedFloat64DataType(size.PhysicalSize.Width), new SignedFloat64DataType(size.PhysicalSize.Height) };
        }

        private static DataType[] Void()
        {
            return new DataType[] { new VoidDataType() };
        }

        /// <summary>
        /// Sends a client event (event name first) to the server side.
        /// </summary>
        public void RaiseEvent(params DataType[] content)
        {
            AddMessageToOutPacketList(new OutgoingMessage(content, -4));
        }

        protected override void ProcessIncommingMethod(Message message, int messageId)
        {
            var name = (string)message.Content[0].GetValue();
            DataType[] result;
            short type = -2;
            try
            {
                if (!Methods.TryGetValue(name, out var method))
                    throw new ApplicationException("Unknown method " + name);
                result = method(message.Content);
            }
            catch (Exception ex)
            {
                result = new DataType[] { new Utf8StringDataType(ex.Message) };
                type = -3;
            }
            AddMessageToOutPacketList(new OutgoingMessage(messageId, result, type));
        }

        protected override void RunAfterNamedPipeConnectionEstablished()
        {
            Connected.Set();
        }

        protected override void RunAfterEndSession()
        {
            SessionEnded.Set();
        }

        protected override void RunAfterCancelFromError()
        {
            SessionEnded.Set();
        }

        protected override void RunAfterPacketProcessingError(Exception ex)
        {
            LastError = ex;
        }

        protected override bool UseAck()
        {
            return true;
        }
    }
}
