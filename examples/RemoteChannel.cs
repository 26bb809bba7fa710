using System;
using System.Threading.Tasks;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.RemoteChannel;
using quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;
using VirtualChannel;

namespace Examples
{
    // quateza.Sdk.RemoteChannel: `RemoteChannel [channel name]` splits a 40 kB message into channel packets and
    // joins it again, then opens a server-side remote channel over the virtual-channel stand-in to the endpoint
    // stand-in (stubs/VirtualChannel, named pipe "<channel name>"), shows the handshake, asks the remote pad
    // for its type, signature count and the first signature's size (protocol 8), shows the StepOver page view
    // stopping at its hidden method name, and connects to the device with the licence flag.
    public static class RemoteChannel
    {
        public static int Run(string[] args)
        {
            var packets = new ChannelPacketList(4096);
            packets.AddMessage(new Message(new DataType[] { new ByteArrayDataType(new byte[40000]) }, -1), ChannelPacketList.GetNextMsgIdServerSide());
            Console.WriteLine("40000 bytes in " + packets.Count + " packets, joined: " + ((byte[])new Message(packets.FindFirstCompleteSequence().GetData(), 0, -1).Content[0].GetValue()).Length);

            var name = args.Length > 0 ? args[0] : "RemoteChannelDevice";
            var endpoint = new PadEndpoint(name) { ProtocolVersion = 8 };
            endpoint.Signatures.Add(SignatureDataContainer.FromSignaturePackets(new[] { new SignaturePacket { X = 10, Y = 20, Pressure = 90 }, new SignaturePacket { X = 250, Y = 90, Pressure = 90, Time = 600 } }));
            var channel = new VirtualChannelRemoteChannel(new VirtualChannelHost(name));
            var open = Task.Run(() => channel.Open());
            endpoint.Start();
            open.Wait();
            Console.WriteLine("protocol " + channel.ProtocolVersion + ", client " + channel.ClientSdkVersion + " / " + channel.ClientComponentsVersion);
            var pad = new RemoteChannelDeviceImplementation(null, channel);
            var size = pad.GetRealSizeInformationOfSignature(0);
            Console.WriteLine("pad '" + pad.UniqueDeviceTypeIdentifier + "', signatures " + pad.FinishSigning() + ", first " + size.PhysicalSize.Width + " x " + size.PhysicalSize.Height + " " + size.MetricUnit);
            try
            {
                pad.StepOverViewDocPageEnd();
            }
            catch (NullReferenceException)
            {
                Console.WriteLine("StepOver page view: stops at its hidden method name (StringResourceCache has no resource)");
            }
            try
            {
                channel.ConnectToDevice();
                Console.WriteLine("connected to the device");
            }
            catch (RemoteChannelProtocolException ex)
            {
                Console.WriteLine("connect refused: " + ex.Message);
            }
            channel.Close();
            endpoint.SessionEnded.WaitOne(5000);
            return 0;
        }
    }
}
