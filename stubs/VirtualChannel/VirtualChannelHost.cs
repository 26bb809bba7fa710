// Stand-in for a Citrix ICA / VMware Horizon virtual channel together with the endpoint's virtual-channel
// plugin. Its server end is an AbstractChannel, handed to a RemoteChannelServerSide as CitrixChannel or
// RdpHorizonChannel would be (those reach their drivers only on Windows). Its endpoint end is the named pipe
// "<channel name>" that RemoteChannelClientSide connects to, served with the SDK's own SyncNamedPipe as the
// plugin would: each turn it reads the endpoint's frame and answers with the next packet from the server,
// a one-byte frame when there is none.
using System;
using System.Collections.Generic;
using System.Threading;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.RemoteChannel.Implementation;
using quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel;
using quateza.Sdk.Utilities.NamedPipes;

namespace VirtualChannel
{
    public sealed class VirtualChannelHost : AbstractChannel
    {
        private readonly int _bufferSize;
        private readonly Queue<byte[]> _toServer = new Queue<byte[]>();
        private readonly Queue<byte[]> _toEndpoint = new Queue<byte[]>();
        private SyncNamedPipe _pipe;
        private Thread _thread;
        private volatile bool _closing;

        public VirtualChannelHost(string channelName, int bufferSize = 16384)
            : base(channelName)
        {
            _bufferSize = bufferSize;
        }

        public override void NativeOpen()
        {
            _closing = false;
            _pipe = SyncNamedPipe.Create(ChannelName, _bufferSize);
            _thread = new Thread(Carry) { IsBackground = true, Name = "Virtual channel " + ChannelName };
            _thread.Start();
        }

        private void Carry()
        {
            try
            {
                _pipe.WaitForClientConnection();
                while (!_closing)
                {
                    var frame = _pipe.Read();
                    if (frame.Length >= ChannelPacket.Minsize)
                    {
                        lock (_toServer)
                            _toServer.Enqueue(frame);
                    }
                    byte[] next;
                    lock (_toEndpoint)
                        next = _toEndpoint.Count > 0 ? _toEndpoint.Dequeue() : new byte[1];
                    _pipe.Write(next);
                }
            }
            catch (Exception)
            {
                // the endpoint left or the channel was closed
            }
            finally
            {
                _pipe.Close();
            }
        }

        /// <summary>
        /// Ends the channel after the current turn; a host still waiting for its endpoint is woken by a
        /// connection of its own.
        /// </summary>
        public override void NativeClose()
        {
            _closing = true;
            for (int i = 0; i < 50 && !_thread.Join(100); i++)
            {
                try
                {
                    SyncNamedPipe.ConnectToPipe(ChannelName, _bufferSize).Close();
                }
                catch (Exception)
                {
                }
            }
        }

        public override void NativeClearInputBuffer()
        {
            lock (_toServer)
                _toServer.Clear();
        }

        public override void NativeClearOutputBuffer()
        {
            lock (_toEndpoint)
                _toEndpoint.Clear();
        }

        public override MaxChunkSizeDescriptor NativeGetMaxDataLength()
        {
            return new MaxChunkSizeDescriptor { Send = _bufferSize, Receive = _bufferSize };
        }

        public override void NativeWriteData(byte[] data)
        {
            lock (_toEndpoint)
                _toEndpoint.Enqueue((byte[])data.Clone());
        }

        public override int NativeReadData(byte[] dataBuffer)
        {
            lock (_toServer)
            {
                if (_toServer.Count == 0)
                    return 0;
                var packet = _toServer.Dequeue();
                Array.Copy(packet, dataBuffer, packet.Length);
                return packet.Length;
            }
        }
    }

    /// <summary>
    /// The server-side remote channel over a given channel (CitrixRemoteChannel and
    /// VmWareHorizonVdpRdpVcBridgeChannel are fixed to their drivers).
    /// </summary>
    public sealed class VirtualChannelRemoteChannel : AbstractRemoteChannel
    {
        public VirtualChannelRemoteChannel(AbstractChannel channel)
            : base(channel)
        {
        }
    }
}
