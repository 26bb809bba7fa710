using System;
using System.Collections.Generic;
using System.Threading;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Serialization.SdkCommandResults;
using quateza.Sdk.Kiosk.Stp.Channel;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.NamedPipe
{
    /// <summary>
    /// Client end of the kiosk pipe. Each message is split into channel packets; a command waits for
    /// its answer, and a background thread asks for kiosk events every poll interval. A broken pipe is
    /// closed and reported once through Error.
    /// </summary>
    public class NamedPipeClient
    {
        /// <summary>
        /// Largest packet on the pipe, header included; both ends use it as pipe buffer size.
        /// </summary>
        public const int PacketSize = 65536;

        public delegate void PipeErrorHandler(object sender, Exception error);
        public event PipeErrorHandler Error;

        public delegate void PipeEventHandler(object sender, KioskProtocol.Event kioskEvent, string parameter1, string parameter2);
        public event PipeEventHandler Event;

        private readonly string _pipeName;
        private readonly int _pollIntervalMs;
        private readonly object _pipeLock = new object();
        private NamedPipeHandle _handle;

        public NamedPipeClient(string pipeName, int pollIntervalMs)
        {
            _pipeName = pipeName;
            _pollIntervalMs = pollIntervalMs;
        }

        public bool Connected
        {
            get { return _handle != null; }
        }

        /// <summary>
        /// Throws NamedPipeMissingException while the kiosk application has no pipe open.
        /// </summary>
        public void Connect()
        {
            lock (_pipeLock)
            {
                if (_handle != null)
                {
                    return;
                }
                _handle = WindowsNamedPipeHandle.ConnectToPipe(_pipeName, PacketSize);
                var handle = _handle;
                new Thread(() => PollEvents(handle)) { IsBackground = true, Name = "Kiosk event poll" }.Start();
            }
        }

        public void Disconnect()
        {
            lock (_pipeLock)
            {
                if (_handle != null)
                {
                    _handle.Close();
                    _handle = null;
                }
            }
        }

        /// <summary>
        /// Sends the command with its parameter slots and returns the slots of the answer. An error
        /// answer throws KioskException with the kiosk's error code.
        /// </summary>
        public List<DataType> SendCommand(KioskProtocol.Command command, SerializableKioskObject parameter, bool requiresSdkMode)
        {
            var content = new List<DataType>
            {
                new SignedInt32DataType((int)command),
                new BoolDataType(requiresSdkMode)
            };
            if (parameter != null)
            {
                parameter.SerializeTo(content);
            }

            var answer = Exchange(new Message(content, Message.MessageMethod));
            if (answer.GetTypeId() == Message.MessageException)
            {
                var error = SerializableKioskObject.Deserialize<ErrorResult>(answer.Content, 0).Result;
                throw new KioskException(error.Code, error.Message);
            }
            return answer.Content;
        }

        private void PollEvents(NamedPipeHandle handle)
        {
            while (handle == _handle)
            {
                Message answer;
                try
                {
                    answer = Exchange(new Message(new DataType[0], Message.MessageEvent));
                }
                catch (Exception ex)
                {
                    NamedPipeHandle.TraceMessage(string.Format("Event poll ended, error={0}", ex.Message));
                    return;
                }

                if (answer.Content.Count == 0)
                {
                    Thread.Sleep(_pollIntervalMs);
                }
                else if (Event != null)
                {
                    var kioskEvent = SerializableKioskObject.Deserialize<EventResult>(answer.Content, 0).Result;
                    Event(this, kioskEvent.Event, kioskEvent.Parameter1, kioskEvent.Parameter2);
                }
            }
        }

        /// <summary>
        /// Sends the message and reads the answer. A failing pipe is closed, Error is raised and the
        /// exception is thrown on.
        /// </summary>
        private Message Exchange(Message request)
        {
            NamedPipeHandle handle = null;
            try
            {
                lock (_pipeLock)
                {
                    handle = _handle;
                    if (handle == null)
                    {
                        throw new ApplicationException("Named Pipe is not connected: " + _pipeName);
                    }

                    Send(handle, request);
                    return Receive(handle);
                }
            }
            catch (Exception ex)
            {
                if (handle != null && ReleaseBrokenPipe(handle) && Error != null)
                {
                    Error(this, ex);
                }
                throw;
            }
        }

        /// <summary>
        /// Writes the message packet by packet; the kiosk application answers the same way.
        /// </summary>
        public static void Send(NamedPipeHandle handle, Message message)
        {
            var packets = new ChannelPacketList(PacketSize);
            packets.AddMessage(message);
            foreach (ChannelPacket packet in packets)
            {
                handle.Write(packet.ToByte());
            }
        }

        /// <summary>
        /// Reads packets until a message is complete.
        /// </summary>
        public static Message Receive(NamedPipeHandle handle)
        {
            var received = new ChannelPacketList(PacketSize);
            ChannelPacketList message;
            while ((message = received.FindFirstCompleteSequence()) == null)
            {
                byte[] data = handle.Read();
                received.Add(new ChannelPacket(data, data.Length));
            }
            return new Message(message.GetData(), 0, message[0].Type);
        }

        private bool ReleaseBrokenPipe(NamedPipeHandle handle)
        {
            lock (_pipeLock)
            {
                if (handle != _handle)
                {
                    return false;
                }
                _handle = null;
            }
            try
            {
                handle.Close();
            }
            catch (Exception ex)
            {
                NamedPipeHandle.TraceMessage(string.Format("Close after error failed, error={0}", ex.Message));
            }
            return true;
        }
    }
}
