/*
 * Implements the client end of a named-pipe message channel. Outgoing messages are split into
 * channel packets and queued, and the pipe loop takes them one at a time through
 * GetNextOutgoingData. Incoming raw packets are collected until a full sequence is present, which
 * is then handled as an acknowledgement (type -5) or a method call (type -1). With
 * acknowledgements on, a message whose last packet went out waits in a pending list. It is sent
 * once more after 10 seconds without an acknowledgement and dropped after 120. The incoming list
 * is guarded by incomingLock, and the outgoing queue and pending list share outgoingLock.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading;
using quateza.Sdk.Utilities.NamedPipes;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Channel;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.RemoteChannel
{
    /// <summary>
    /// RemoteChannelClientSide class
    /// </summary>
    public abstract partial class RemoteChannelClientSide
    {
        /// <summary>
        /// Runs RunPipeLoop repeatedly once Start is called, and reports an error cancel to
        /// OnCancelFromError.
        /// </summary>
        private readonly Utilities.WorkerThread workerThread;
        /// <summary>
        /// ClosePipe sets this to null after a successful Close.
        /// </summary>
        private Utilities.NamedPipes.SyncNamedPipe namedPipe;

        private readonly string pipeName;
        private readonly int pipeBufferSize;

        #region subclass notifications
        /// <summary>
        /// run after the cancelling of the internal packet processing is complete
        /// </summary>
        protected abstract void RunAfterCancelFromError();
        /// <summary>
        /// run after the session closes
        /// </summary>
        protected abstract void RunAfterEndSession();
        /// <summary>
        /// run after a client has successfully connected to the pipe
        /// </summary>
        protected abstract void RunAfterNamedPipeConnectionEstablished();
        /// <summary>
        /// run after an error while packet processing
        /// </summary>
        /// <param name="ex">the causing exception</param>
        protected abstract void RunAfterPacketProcessingError(Exception ex);
        /// <summary>
        /// the use of acknowledges
        /// </summary>
        /// <returns></returns>
        protected abstract bool UseAck();
        /// <summary>
        /// process an incoming method message
        /// </summary>
        /// <param name="message">the incoming message</param>
        /// <param name="messageId">the id of the incoming message</param>
        protected abstract void ProcessIncommingMethod(Message message, int messageId);
        #endregion

        /// <summary>
        /// RemoteChannelClientSide constructor
        /// </summary>
        /// <param name="pipeName">the name of the pipe</param>
        /// <param name="piperBufferSize">the buffer size used in the pipe</param>
        protected RemoteChannelClientSide(string pipeName, int piperBufferSize)
        {
            this.pipeName = pipeName;
            pipeBufferSize = piperBufferSize;

            // Both handlers are attached here, before Start can run the thread, so the first loop
            // pass and any early failure are already routed.
            workerThread = new Utilities.WorkerThread();
            workerThread.LoopMethod += RunPipeLoop;
            workerThread.AfterCancelFromError += OnCancelFromError;
        }

        #region Message Handling
        /// <summary>
        /// Guards incomingPackets only; message dispatch happens after this lock is released.
        /// </summary>
        private readonly object incomingLock = new object();

        /// <summary>
        /// Guards both outgoingPackets and pendingAckMessages. GetNextOutgoingData holds it while
        /// calling AddMessageToOutPacketList, which takes it again; Monitor locks are reentrant on
        /// the same thread, so this does not deadlock.
        /// </summary>
        private readonly object outgoingLock = new object();
        /// <summary>
        /// Messages whose last packet has been handed out and which await an acknowledgement;
        /// entries leave on an acknowledgement, on resend, or after 120 seconds.
        /// </summary>
        private readonly List<OutgoingMessage> pendingAckMessages = new List<OutgoingMessage>();
        /// <summary>
        /// Starts at int.MinValue, so AddMessageToOutPacketList throws until this holds a positive
        /// value.
        /// </summary>
        private int maxPacketSize = int.MinValue;

        /// <summary>
        /// Built with int.MaxValue as the same size argument that AddMessageToOutPacketList fills
        /// from maxPacketSize.
        /// </summary>
        private readonly ChannelPacketList incomingPackets = new ChannelPacketList(int.MaxValue);

        /// <summary>
        /// FIFO of packets, each paired with its owning message. The pairing lets
        /// GetNextOutgoingData tell when the last packet of a message is leaving.
        /// </summary>
        private readonly List<KeyValuePair<ChannelPacket, OutgoingMessage>> outgoingPackets =
            new List<KeyValuePair<ChannelPacket, OutgoingMessage>>();

        /// <summary>
        /// Puts one shared cached prefix in front of every log text from this class.
        /// </summary>
        private static void Log(string message, Exception ex)
        {
            SdkLogging.Log(StringResourceCache.GetCachedString(-1440443380) + message, ex);
        }

        /// <summary>
        /// The finally block ensures RunAfterCancelFromError runs even when logging or closing the
        /// pipe throws.
        /// </summary>
        private void OnCancelFromError(Exception error)
        {
            try
            {
                Log(StringResourceCache.GetCachedString(-1440443284), error);

                ClosePipe(StringResourceCache.GetCachedString(-1440443298));
            }
            catch (Exception ex)
            {
                Log(StringResourceCache.GetCachedString(-1440442975), ex);
            }
            finally
            {
                RunAfterCancelFromError();
            }
        }

        /// <summary>
        /// Takes one raw packet per call and appends it. If it completes a sequence, that first
        /// complete sequence is dispatched; otherwise the call only logs and returns. No exception
        /// leaves this method, because failures go to RunAfterPacketProcessingError.
        /// </summary>
        private void ProcessIncomingData(byte[] rawPacket)
        {
            Log(StringResourceCache.GetCachedString(-1440444249), null);
            try
            {
                ChannelPacketList sequence;
                object obj = null;
                var flag = false;
                try
                {
                    obj = incomingLock;
                    flag = false;
                    // The ref flag form records whether the lock was really taken, so the finally
                    // block exits only a lock that is held.
                    Monitor.Enter(obj, ref flag);
                    incomingPackets.Add(new ChannelPacket(rawPacket, rawPacket.Length));
                    var channelPacketList = incomingPackets.FindFirstCompleteSequence();
                    sequence = channelPacketList;
                    // Removing the sequence while still locked stops a later call from dispatching
                    // the same packets again.
                    if (sequence != null && sequence.Count > 0) incomingPackets.Remove(sequence);
                }
                finally
                {
                    if (flag) Monitor.Exit(obj);
                }
                if (sequence != null && sequence.Count > 0)
                {
                    // The first packet's type and message id stand for the whole sequence.
                    var typeId = sequence[0].Type;
                    var msgId = sequence[0].MsgId;
                    var data = sequence.GetData();

                    var msg = string.Format(StringResourceCache.GetCachedString(-1440444262), msgId, typeId, sequence.Count,
                        (long) data.Length);
                    Log(msg, null);

                    switch (typeId)
                    {
                        // Acknowledgement: Content[0] must be true and Content[1] is the id of the
                        // acknowledged message. The first pending message with that id is removed;
                        // an id with no match changes nothing.
                        case -5:
                            try
                            {
                                var message = new Message(data, 0, typeId);

                                if (!(bool) message.Content[0].GetValue())
                                    throw new ApplicationException(StringResourceCache.GetCachedString(-1440444026));

                                var pipeMessageId = (int) message.Content[1].GetValue();
                                var ackMsg = string.Format(StringResourceCache.GetCachedString(-1440443913), pipeMessageId);
                                Log(ackMsg, null);

                                lock (outgoingLock)
                                {
                                    foreach (var toBeDeleted in pendingAckMessages)
                                        if (toBeDeleted.OutgoingMessageId == pipeMessageId)
                                        {
                                            pendingAckMessages.Remove(toBeDeleted);
                                            // The break is needed because continuing the foreach
                                            // after Remove would make the enumerator throw.
                                            break;
                                        }
                                }
                            }
                            catch (Exception ex)
                            {
                                throw new ApplicationException(StringResourceCache.GetCachedString(-1440443948), ex);
                            }
                            break;
                        // Method call: the content needs at least one item, the first being a
                        // UTF-8 string, before the subclass gets it together with the sequence's
                        // message id.
                        case -1:
                            try
                            {
                                var message = new Message(data, 0, typeId);
                                if (message.Content.Count <= 0)
                                    throw new ApplicationException(StringResourceCache.GetCachedString(-1440444384));
                                if (!(message.Content[0] is Utf8StringDataType))
                                    throw new ApplicationException(StringResourceCache.GetCachedString(-1440444306));
                                ProcessIncommingMethod(message, msgId);
                            }
                            catch (Exception ex)
                            {
                                throw new ApplicationException(StringResourceCache.GetCachedString(-1440443999), ex);
                            }
                            break;
                        // Any other type id fails the whole packet through the outer catch.
                        default:
                            throw new ApplicationException(
                                string.Format(StringResourceCache.GetCachedString(-1440444145), sequence[0].Type));
                    }
                }
                Log(StringResourceCache.GetCachedString(-1440444038), null);
            }
            catch (Exception ex)
            {
                // Every failure, including the wrapped ones above, is logged and passed to the
                // subclass and not rethrown, so the caller keeps running.
                Log(StringResourceCache.GetCachedString(-1440444068), ex);
                RunAfterPacketProcessingError(ex);
            }
        }

        /// <summary>
        /// Returns the bytes of the next queued packet, or an empty array when nothing is queued or
        /// an error occurs. Only when the queue is empty does it scan pending messages for
        /// timeouts, which may queue a resend that is returned at once.
        /// </summary>
        private byte[] GetNextOutgoingData()
        {
            byte[] result;
            object obj = null;
            var flag = false;
            Log(StringResourceCache.GetCachedString(-1440443728), null);
            try
            {
                obj = outgoingLock;
                flag = false;
                Monitor.Enter(obj, ref flag);
                if (outgoingPackets == null || outgoingPackets.Count == 0)
                {
                    if (pendingAckMessages != null && pendingAckMessages.Count > 0)
                    {
                        var list = new List<OutgoingMessage>();
                        foreach (var outgoingMessage in pendingAckMessages)
                        {
                            // Worked case: a message last sent 15 s ago is queued again and leaves
                            // the pending list, while one sent 130 s ago is only logged and
                            // dropped.
                            var timeSpan = DateTime.Now.Subtract(outgoingMessage.LastPacketSentTimestamp);
                            if (timeSpan.TotalSeconds > 120.0)
                            {
                                var msg = string.Format(StringResourceCache.GetCachedString(-1440443687),
                                    outgoingMessage.OutgoingMessageId);
                                Log(msg, null);
                                list.Add(outgoingMessage);
                            }
                            else if (timeSpan.TotalSeconds > 10.0)
                            {
                                var msg = string.Format(StringResourceCache.GetCachedString(-1440443849),
                                    outgoingMessage.OutgoingMessageId);
                                Log(msg, null);
                                list.Add(outgoingMessage);
                                AddMessageToOutPacketList(outgoingMessage);
                            }
                        }
                        // Removal waits until after the scan because the pending list cannot
                        // change while it is being enumerated.
                        foreach (var outgoingMessage in list)
                            pendingAckMessages.Remove(outgoingMessage);
                    }

                    // Checked again because the timeout scan may have just queued resent packets.
                    if (outgoingPackets == null || outgoingPackets.Count == 0)
                    {
                        Log(StringResourceCache.GetCachedString(-1440443670), null);
                        result = new byte[0];
                        return result;
                    }
                }

                var keyValuePair = outgoingPackets[0];
                outgoingPackets.RemoveAt(0);

                // A packet is the last of its message when the queue is now empty or the next
                // entry belongs to another message. Only then is the send counted.
                if (outgoingPackets.Count == 0 || outgoingPackets[0].Value != keyValuePair.Value)
                {
                    var value = keyValuePair.Value;
                    var trySendCount = value.TrySendCount;
                    value.TrySendCount = trySendCount + 1;
                    // The first full send gives TrySendCount 1 and the message is tracked. A
                    // resend gives 2 and it is not tracked again, so a message goes out at most
                    // twice. With UseAck false nothing is ever tracked.
                    if (UseAck() && keyValuePair.Value.TrySendCount < 2)
                    {
                        var msg = string.Format(StringResourceCache.GetCachedString(-1440443875), keyValuePair.Key.MsgId);
                        Log(msg, null);
                        // The timeout clock starts when the last packet is handed out, not the
                        // first.
                        keyValuePair.Value.LastPacketSentTimestamp = DateTime.Now;
                        pendingAckMessages.Add(keyValuePair.Value);
                    }
                    else
                    {
                        var msg = string.Format(StringResourceCache.GetCachedString(-1440443835), keyValuePair.Key.MsgId);
                        Log(msg, null);
                    }
                }
                var array = keyValuePair.Key.ToByte();
                Log(StringResourceCache.GetCachedString(-1440443458), null);
                result = array;
            }
            catch (Exception ex)
            {
                // Errors are swallowed and yield an empty array; the finally below still releases
                // the lock.
                Log(StringResourceCache.GetCachedString(-1440443497), ex);
                result = new byte[0];
            }
            finally
            {
                if (flag) Monitor.Exit(obj);
            }
            return result;
        }

        /// <summary>
        /// add a message to the queue of messages to be sent via pipe
        /// </summary>
        /// <param name="message">the message to be sent</param>
        public void AddMessageToOutPacketList(OutgoingMessage message)
        {
            // Any value of zero or less, including the initial int.MinValue, rejects the message
            // before anything is queued.
            if (maxPacketSize <= 0)
            {
                var msg = string.Format(StringResourceCache.GetCachedString(-1440443446), maxPacketSize);
                throw new ApplicationException(msg);
            }

            // Splits the message into packets according to maxPacketSize, all tagged with the
            // message's own id.
            var channelPacketList = new ChannelPacketList(maxPacketSize);
            channelPacketList.AddMessage(message, message.OutgoingMessageId);

            var data = channelPacketList.GetData();
            var msg2 = string.Format(StringResourceCache.GetCachedString(-1440443603), message.OutgoingMessageId,
                message.GetTypeId(), channelPacketList.Count, (long) data.Length);
            Log(msg2, null);

            // The Base64 SHA-1 of each packet is written only to the log as a trace; the queued
            // packets are unaffected.
            var sha1Managed = new SHA1Managed();
            foreach (var channelPacket in channelPacketList)
            {
                var value = Convert.ToBase64String(sha1Managed.ComputeHash(channelPacket.ToByte()));
                var msg3 = string.Format(StringResourceCache.GetCachedString(-1440443557), channelPacket.MsgId,
                    channelPacket.Type, channelPacket.PacketSequenceNr, value);
                Log(msg3, null);
            }

            // All packets of one message are appended under one lock, so packets from concurrent
            // callers never interleave inside a message. The last-packet check in
            // GetNextOutgoingData relies on this.
            lock (outgoingLock)
            {
                foreach (var key in channelPacketList)
                    outgoingPackets.Add(new KeyValuePair<ChannelPacket, OutgoingMessage>(key, message));
            }
        }
        #endregion

        /// <summary>
        /// Failures while closing are logged and swallowed; if Close throws, namedPipe keeps its
        /// old reference.
        /// </summary>
        private void ClosePipe(string reason)
        {
            Log(StringResourceCache.GetCachedString(-1440445185) + reason + StringResourceCache.GetCachedString(-1440445230), null);
            try
            {
                namedPipe.Close();
                namedPipe = null;
            }
            catch (Exception ex)
            {
                Log(StringResourceCache.GetCachedString(-1440445380), ex);
            }
            finally
            {
                Log(StringResourceCache.GetCachedString(-1440445416), null);
            }
        }

        /// <summary>
        /// start the PipeProcess thread
        /// </summary>
        public void Start()
        {
            // Calling Start while the worker is already running does nothing.
            if (workerThread.Working()) return;
            workerThread.Start(System.Threading.ThreadPriority.Normal, true);
        }

        /// <summary>
        /// OutgoingMessage class
        /// </summary>
        public class OutgoingMessage : Message
        {
            private int outgoingMessageId;
            private DateTime lastPacketSentTimestamp;
            private int trySendCount;

            #region Constructor
            /// <summary>
            /// OutgoingMessage constructor
            /// </summary>
            /// <param name="content">the outgoing content</param>
            /// <param name="typeId">the id of the outgoing content</param>
            public OutgoingMessage(IEnumerable<DataType> content, short typeId)
                : base(content, typeId)
            {
                // Takes a fresh id from ChannelPacketList.GetNextMsgIdClientSide.
                SetOutgoingMessageId(ChannelPacketList.GetNextMsgIdClientSide());
                TrySendCount = 0;
            }

            /// <summary>
            /// OutgoingMessage constructor
            /// </summary>
            /// <param name="messageId">the message id</param>
            /// <param name="content">the outgoing content</param>
            /// <param name="typeId">the id of the outgoing content</param>
            public OutgoingMessage(int messageId, IEnumerable<DataType> content, short typeId)
                : base(content, typeId)
            {
                // Uses the id the caller supplies instead of drawing a new one.
                SetOutgoingMessageId(messageId);
                TrySendCount = 0;
            }
            #endregion

            #region properties
            /// <summary>
            /// outgoingMessageId (property)
            /// the id of the outgoing message
            /// </summary>
            public int OutgoingMessageId => outgoingMessageId;

            private void SetOutgoingMessageId(int messageId)
            {
                outgoingMessageId = messageId;
            }

            /// <summary>
            /// lastPacketSentTimestamp (property)
            /// </summary>
            public DateTime LastPacketSentTimestamp
            {
                get { return lastPacketSentTimestamp; }
                // Set by GetNextOutgoingData when the message enters the pending list, and
                // compared against DateTime.Now in its timeout scan.
                set { lastPacketSentTimestamp = value; }
            }

            /// <summary>
            /// trySendCount (property)
            /// </summary>
            public int TrySendCount
            {
                get { return trySendCount; }
                // Raised by GetNextOutgoingData each time a message's last packet is handed out.
                set { trySendCount = value; }
            }
            #endregion
        }
    }
}
