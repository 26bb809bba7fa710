/*
 * Runs the calling end of a packet-based request/response protocol over an AbstractChannel. Open
 * reads the channel's send and receive size limits, starts a monitor worker thread and runs the
 * subclass handshake. CallMethod sends a method name plus parameters, then blocks on a
 * ManualResetEvent. The monitor loop meanwhile reads packets, reassembles complete messages, and
 * either hands a matching response back to the waiting caller or raises event messages on
 * background threads. The state shared by the two threads is the pending message id, the response
 * slot and the reset event.
 */
using evrodex.sigplus.handwritten.utils;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.RemoteChannel.Implementation;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Channel;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.RemoteChannel
{
    /// <summary>
    /// Server side of a remote channel: sends method calls and receives responses and events
    /// </summary>
    public abstract class RemoteChannelServerSide
    {
        /// <summary>
        /// Will be raised if the worker thread ended because of an exception
        /// </summary>
        /// <param name="exception"></param>
        public delegate void OnWorkerThreadEndedWithExceptionEventHandler(Exception exception);

        /// <summary>
        /// Will be raised if a new event message has been received from the remote channel
        /// </summary>
        /// <param name="message"></param>
        public delegate void ReceivedEventMessageFromClientEventHandler(Message message);

        /// <summary>
        /// Transport that every packet is read from and written to; the Native* calls on it are the
        /// only I/O this class performs.
        /// </summary>
        private readonly AbstractChannel _channel;
        /// <summary>
        /// Set by the monitor thread once the response for the pending call has arrived; CallMethod
        /// resets it before each send and waits on it.
        /// </summary>
        private readonly ManualResetEvent _messageResponseEvent = new ManualResetEvent(false);
        /// <summary>
        /// Used only to compute a data hash of each received packet for the log line.
        /// </summary>
        private readonly SHA1Managed _sha1Managed = new SHA1Managed();
        /// <summary>
        /// Guards both listener fields, so swapping listeners waits until any handler already
        /// running has returned.
        /// </summary>
        private readonly object _eventWrapperLockObject = new object();

        /// <summary>
        /// Maximum packet size for reads; -1 while closed, and ReceiveData reads nothing unless it
        /// is above zero.
        /// </summary>
        private int _remoteChannelMaxReceiveDataLength;
        /// <summary>
        /// Maximum packet size for writes; -1 is the closed marker that IsOpen, SendMessage and
        /// CallMethod test.
        /// </summary>
        private int _remoteChannelMaxSendDataLength;
        /// <summary>
        /// Serializes Open, Close and CallMethod; it is held for the whole wait of a call, so at
        /// most one call is outstanding.
        /// </summary>
        protected readonly object LockObject;
        /// <summary>
        /// Id of the message CallMethod is waiting on, or -1 when no call is waiting; the monitor
        /// thread compares response ids against it.
        /// </summary>
        private volatile int _pendingMessageId = -1;
        /// <summary>
        /// Slot the monitor thread fills with the matching response; null after the wait means the
        /// call timed out.
        /// </summary>
        private volatile Message _responseMessage;
        /// <summary>
        /// When true, the monitor confirms each completed message and filters ids already
        /// processed.
        /// </summary>
        private bool _pfHandshakeSuccessful;
        /// <summary>
        /// Set once Open has gone through the handshake step, even if the handshake returned false;
        /// this lets a later fast open skip it.
        /// </summary>
        private bool _pfHandshakeStarted;
        private readonly WorkerThread _monitorThread;
        private OnWorkerThreadEndedWithExceptionEventHandler _onWorkerThreadEndedWithException;
        private ReceivedEventMessageFromClientEventHandler _receivedEventMessageFromClient;
        /// <summary>
        /// Collects incoming packets until a full sequence is present; it is recreated on every
        /// Open with the receive size limit.
        /// </summary>
        private ChannelPacketList _channelPacketList;
        /// <summary>
        /// Remembers recently processed message ids, so a message that arrives again after
        /// confirmation is not delivered twice.
        /// </summary>
        private RecentMessageIds _fastModeHelpDict;
        /// <summary>
        /// Counts consecutive empty reads so the idle log line is written only periodically.
        /// </summary>
        private long _monitorEmptyCounter;

        protected RemoteChannelServerSide(AbstractChannel channel)
        {
            // The size limits start at -1, so the instance reports closed until Open succeeds.
            _channel = channel;
            _remoteChannelMaxSendDataLength = -1;
            _remoteChannelMaxReceiveDataLength = -1;
            _pfHandshakeStarted = false;
            LockObject = new object();
            _monitorThread = new WorkerThread();
            // The monitor thread is wired once here and restarted on each Open.
            _monitorThread.LoopMethod += MonitorThreadLoop;
            _monitorThread.BeforeThreadStart += MonitorThread_BeforeStart;
            _monitorThread.AfterCancelFromError += MonitorThread_AfterCancelFromError;
        }

        private static void Log(string message, Exception exception = null)
        {
            // Prefixes every entry from this class before passing it to the SDK-wide logger.
            SdkLogging.Log("[RC:SIDE] " + message, exception);
        }

        /// <summary>
        /// Choose what functions will be called if events happen inside this class
        /// </summary>
        /// <param name="receivedEventMessageFromClient"></param>
        /// <param name="onWorkerThreadEndedWithException"></param>
        public void SetRemoteChannelEventListeners(ReceivedEventMessageFromClientEventHandler receivedEventMessageFromClient, OnWorkerThreadEndedWithExceptionEventHandler onWorkerThreadEndedWithException)
        {
            // Both listeners are replaced together under one lock, so a handler never sees a
            // half-updated pair.
            lock (_eventWrapperLockObject)
            {
                _receivedEventMessageFromClient = receivedEventMessageFromClient;
                _onWorkerThreadEndedWithException = onWorkerThreadEndedWithException;
            }
        }

        private void InvokeWorkerThreadEndedWithException(Exception exception)
        {
            lock (_eventWrapperLockObject)
            {
                // The handler runs while the lock is held; a handler that calls
                // SetRemoteChannelEventListeners from another thread and waits for it would block.
                var handler = _onWorkerThreadEndedWithException;
                if (handler != null)
                {
                    handler(exception);
                }
            }
        }

        private void InvokeReceivedEventMessageFromClient(Message message)
        {
            lock (_eventWrapperLockObject)
            {
                // Each event runs on its own background thread, and this lock lets only one
                // handler run at a time, in no guaranteed order.
                var handler = _receivedEventMessageFromClient;
                if (handler != null)
                {
                    handler(message);
                }
            }
        }

        public bool IsOpen()
        {
            lock (LockObject)
            {
                // Open state is taken from the send limit alone; Open sets it and Close or a
                // failed Open put it back to -1.
                return (_remoteChannelMaxSendDataLength != -1);
            }
        }

        public void Close()
        {
            // The monitor is stopped before the lock is taken, so it cannot keep reading from a
            // channel being closed; 10000 is the value handed to WorkerThread.Stop.
            _monitorThread.Stop(10000);
            lock (LockObject)
            {
                // Closing an already closed instance is a no-op; IsOpen re-enters LockObject,
                // which Monitor locks allow on the same thread.
                if (!IsOpen()) return;
                _remoteChannelMaxSendDataLength = -1;
                _remoteChannelMaxReceiveDataLength = -1;
                _channel.NativeClose();
            }
        }

        public void Open()
        {
            Open(false);
        }

        /// <summary>
        /// </summary>
        /// <param name="allowFastOpenIfPossible">
        /// If true, and if the handshake has already taken place at least once (before the first call to this function) then
        /// the handshake will not be repeated. If false, the handshake will always be done.
        /// </param>
        public void Open(bool allowFastOpenIfPossible)
        {
            lock (LockObject)
            {
                // A second Open on an open instance returns without touching the channel or the
                // handshake.
                if (IsOpen()) return;
                _channel.NativeOpen();
                try
                {
                    // Stale bytes left from an earlier session are discarded before any packet is
                    // read or written.
                    _channel.NativeClearInputBuffer();
                    _channel.NativeClearOutputBuffer();
                    var remoteChannelMaxDataLength = _channel.NativeGetMaxDataLength();
                    _remoteChannelMaxSendDataLength = remoteChannelMaxDataLength.Send;
                    _remoteChannelMaxReceiveDataLength = remoteChannelMaxDataLength.Receive;
                    // The packet list must exist before the thread starts, because
                    // MonitorThread_BeforeStart clears it.
                    _channelPacketList = new ChannelPacketList(_remoteChannelMaxReceiveDataLength);
                    _fastModeHelpDict = new RecentMessageIds();
                    // The monitor thread starts before the handshake; if the subclass handshake
                    // uses CallMethod, its responses can only be received because this loop is
                    // already running.
                    _monitorThread.Start(ThreadPriority.Highest, true);
                    // The handshake is skipped only when a fast open is allowed and an earlier
                    // Open already ran it; _pfHandshakeSuccessful then keeps its earlier value.
                    if (!allowFastOpenIfPossible || !_pfHandshakeStarted)
                    {
                        _pfHandshakeSuccessful = PerformHandshake();
                    }
                    _pfHandshakeStarted = true;
                }
                catch (Exception ex)
                {
                    Log(string.Format(Messages.RemoteChannelSide_ExceptionOccuredWhileTryingToOpenChannel, typeof(AbstractRemoteChannel).FullName, ex), null);
                    // Resetting both limits makes IsOpen report closed again after a failed open.
                    _remoteChannelMaxSendDataLength = -1;
                    _remoteChannelMaxReceiveDataLength = -1;
                    // Failures while closing the channel or stopping the thread are swallowed, so
                    // the throw below rethrows the original exception with its stack.
                    try
                    {
                        _channel.NativeClose();
                    }
                    catch
                    {
                        //ignore this exception
                    }
                    finally
                    {
                        try
                        {
                            _monitorThread.Stop(10000);
                        }
                        catch
                        {
                            //ignore this exception
                        }
                    }
                    throw;
                }
            }
        }

        private ChannelPacket ReceiveData()
        {
            // While closed the limit is -1, so no read happens and null means no packet.
            if (_remoteChannelMaxReceiveDataLength > 0)
            {
                var buffer = new byte[_remoteChannelMaxReceiveDataLength];
                // One read fills at most one buffer of the receive limit; a count of zero or less
                // is treated as no packet.
                var readCount = _channel.NativeReadData(buffer);
                if (readCount <= 0) return null;
                return new ChannelPacket(buffer, readCount);
            }
            return null;
        }

        private void SendMessage(int msgId, Message message)
        {
            if (_remoteChannelMaxSendDataLength == -1)
            {
                throw new RemoteChannelProtocolException(Messages.RemoteChannel_SendMessageToRemoteChannel_ChannelNotOpenYet);
            }
            // The message is split into packets no larger than the send limit, all carrying msgId;
            // the log records the first packet's type and the packet count.
            var clientSidePackList = new ChannelPacketList(_remoteChannelMaxSendDataLength);
            clientSidePackList.AddMessage(message, msgId);
            Log(string.Format(Messages.RemoteChannelSide_SendingMessageMsgId, msgId, clientSidePackList[0].Type, clientSidePackList.Count), null);
            foreach (var package in clientSidePackList)
            {
                _channel.NativeWriteData(package.ToByte());
            }
        }

        public object[] CallMethod(string methodName, DataType[] parameters, Type[] resultValueTypes, int responseTimeout)
        {
            Log(string.Concat(Messages.RemoteChannelSide_CALLMETHOD_Started, methodName, Messages.RemoteChannelSide_withInputParameters), null);
            lock (LockObject)
            {
                Log(string.Concat(Messages.RemoteChannelSide_CALLMETHOD_Started, methodName, Messages.RemoteChannelSide_withInputParameters_READ_LOCK_ESTABLISHED), null);
                try
                {
                    if (_remoteChannelMaxSendDataLength == -1)
                    {
                        throw new RemoteChannelProtocolException(Messages.RemoteChannel_SendMessageToRemoteChannel_ChannelNotOpenYet);
                    }
                    // append the method name 
                    var parametersToSend = new DataType[1 + (parameters == null ? 0 : parameters.Length)];
                    Log(string.Format(Messages.RemoteChannelSide_CallMessageStarted, methodName, responseTimeout));
                    parametersToSend[0] = new Utf8StringDataType(methodName);
                    if (parameters != null)
                    {
                        Array.Copy(parameters, 0, parametersToSend, 1, parameters.Length);
                    }
                    // The request is tagged with -1; replies are recognised below by type ids -2
                    // and -3.
                    var methodCallRequest = new Message(parametersToSend, -1);
                    // NOTE: even though we have a "lock statement" around this function, we must only reset the manual reset event
                    // within a lock because methods from external classes could call the Open or Close method at the same time which
                    // would not be mutually explusive to each other. This would cause the possibility for race conditions.
                    _messageResponseEvent.Reset();
                    _responseMessage = null;
                    Message response;
                    // A fresh id is taken for each call, so a late reply to an earlier, timed-out
                    // call carries a different id and is dropped by the monitor.
                    var messageId = ChannelPacketList.GetNextMsgIdServerSide();
                    try
                    {
                        // The pending id is published before sending, so a reply that arrives
                        // quickly is still matched.
                        _pendingMessageId = messageId;
                        SendMessage(_pendingMessageId, methodCallRequest);
                        // The wait result is ignored; the response slot decides, so a response
                        // stored just as the timeout expires is still used.
                        _messageResponseEvent.WaitOne(responseTimeout, false);
                        if (_responseMessage == null)
                        {
                            throw new RemoteChannelProtocolException(string.Format(Messages.RemoteChannelSide_responseTimeout, _pendingMessageId, responseTimeout));
                        }
                        response = _responseMessage;
                    }
                    finally
                    {
                        // Clearing the id in finally makes the monitor drop any reply that arrives
                        // after a timeout or a send failure.
                        _pendingMessageId = -1;
                        _responseMessage = null;
                    }
                    switch (response.GetTypeId())
                    {
                        // Type -2 carries results. The count must equal resultValueTypes.Length,
                        // which must therefore not be null, and each entry's runtime type must
                        // match exactly; typeof(DataType) accepts any type at that position.
                        case -2:
                            {
                                int i;
                                if (response.Content.Count != resultValueTypes.Length)
                                {
                                    throw new RemoteChannelProtocolException(string.Format(Messages.RemoteChannelSide_DifferentNumberResults, methodName, response.Content.Count));
                                }
                                var results = new object[resultValueTypes.Length];
                                for (i = 0; i < results.Length; i++)
                                {
                                    if (resultValueTypes[i] != typeof(DataType))
                                    {
                                        if (response.Content[i].GetType() != resultValueTypes[i])
                                        {
                                            throw new RemoteChannelProtocolException(string.Format(Messages.RemoteChannelSide_ParameterWrongType, methodName, i, response.Content[i].GetType().Name, resultValueTypes[i]));
                                        }
                                    }
                                    // Callers receive the unwrapped values from GetValue, not the
                                    // DataType wrappers.
                                    results[i] = response.Content[i].GetValue();
                                }
                                return results;
                            }
                        case -3:
                            {
                                // Type -3 is turned into an exception by the subclass, which is
                                // given the id, the method name and the original request.
                                throw RaiseException(messageId, methodName, methodCallRequest, response);
                            }
                    }
                    // Any other type id that reaches the waiting caller is reported as a protocol
                    // error.
                    throw new RemoteChannelProtocolException(string.Format(Messages.RemoteChannelSide_UnexpectedResponseTypeId, response.GetTypeId()));
                }
                catch (Exception initialException)
                {
                    // Every failure is logged with the method name and rethrown unchanged; the
                    // finally entry marks the end of each call either way.
                    Log(Messages.RemoteChannelSide_CALLMETHOD_Started + methodName + Messages.RemoteChannelSide_ExceptionInside, initialException);
                    throw;
                }
                finally
                {
                    Log(Messages.RemoteChannelSide_CALLMETHOD_Started + methodName + Messages.RemoteChannelSide_CallFinished_EndOfErrorEntry, null);
                }
            }
        }

        protected abstract bool PerformHandshake();
        protected abstract Exception RaiseException(int methodId, string methodName, Message sentMessge, Message exceptionMessage);

        /// <summary>
        /// One iteration reads at most one packet, then sleeps 10 ms; it always reports not
        /// cancelled, so the loop ends only through Stop or an exception.
        /// </summary>
        private void MonitorThreadLoop(out bool loopCanceled)
        {
            var packet = ReceiveData();
            if (packet != null)
            {
                _monitorEmptyCounter = 0;
                Log(string.Format(Messages.RemoteChannelSide_ReceivedMsg, packet.MsgId, packet.Type, packet.PacketSequenceNr, packet.Size, packet.GetRawHeaderB64(), packet.GetDataHash(_sha1Managed)), null);
                // Packets already held are ignored, so a repeated packet cannot complete a
                // sequence twice.
                if (_channelPacketList.AddPacketIfNotContained(packet))
                {
                    // Only the first complete sequence is processed per iteration; any other
                    // finished sequence is handled on a later pass.
                    var completeSequence = _channelPacketList.FindFirstCompleteSequence();
                    if (completeSequence != null)
                    {
                        var packetType = completeSequence[0].Type;
                        var msgId = completeSequence[0].MsgId;
                        Log(string.Format(Messages.RemoteChannelSide_CompleteSequenceMsg, msgId), null);
                        // After a successful handshake each completed message is acknowledged with
                        // type -5, carrying true and the received id, under a new id of its own.
                        if (_pfHandshakeSuccessful)
                        {
                            Log(string.Format(Messages.RemoteChannelSide_SendingConfirmMessageMsgId, msgId), null);
                            var confirmationMessage = new Message(new DataType[]
                            {
                                new BoolDataType(true),
                                new SignedInt32DataType(msgId)
                            }, -5);
                            SendMessage(ChannelPacketList.GetNextMsgIdServerSide(), confirmationMessage);
                        }
                        // The sequence is removed even when it turns out to be a duplicate, so the
                        // list does not keep growing.
                        _channelPacketList.Remove(completeSequence);
                        // Duplicate filtering applies only after a successful handshake; before
                        // that, every completed message is dispatched.
                        if (!_pfHandshakeSuccessful || !_fastModeHelpDict.IsRecentlySeen(msgId))
                        {
                            var dispatch = new PendingMessageDispatch();
                            dispatch.Owner = this;
                            if (_pfHandshakeSuccessful)
                            {
                                _fastModeHelpDict.RememberMessageId(msgId);
                            }
                            dispatch.Message = new Message(completeSequence.GetData(), 0, completeSequence[0].Type);
                            Log(string.Format(Messages.RemoteChannelSide_ReceivedMessageOfTypeId, dispatch.Message.GetTypeId()), null);
                            if (packetType == -2 || packetType == -3)
                            {
                                Log(Messages.RemoteChannelSide_TypeIdIsMethodResponse, null);
                                // A reply is delivered only if its id equals the pending call's
                                // id; otherwise nobody is waiting and it is logged and dropped.
                                if (_pendingMessageId == completeSequence[0].MsgId)
                                {
                                    // The response slot is written before the event is set, so the
                                    // woken caller always finds the message.
                                    _responseMessage = dispatch.Message;
                                    if (!_messageResponseEvent.Set())
                                    {
                                        throw new RemoteChannelProtocolException(Messages.Exception_RemoteChannelSide_CouldNotSignalEventToMainThreadThatRepsonseWasReceived);
                                    }
                                }
                                else
                                {
                                    Log(string.Format(Messages.RemoteChannelSide_WaitingForResponseIsDroppedForMsgId, completeSequence[0].MsgId), null);
                                }
                            }
                            else if (packetType == -4)
                            {
                                Log(Messages.RemoteChannelSide_TypeIdIsEventMessage, null);
                                // Type -4 events run on a separate background thread, so a slow
                                // listener does not stall packet reading or a waiting call.
                                new Thread(dispatch.Dispatch)
                                {
                                    IsBackground = true
                                }.Start();
                            }
                            else
                            {
                                Log(Messages.RemoteChannelSide_TypeIdIsUnknown, null);
                                // An unknown type id throws out of the loop, which ends the worker
                                // thread.
                                throw new RemoteChannelProtocolException(string.Format(Messages.RemoteChannelSide_RemoteChannel_UnknownPackageType, packetType));
                            }
                        }
                        else
                        {
                            Log(string.Format(Messages.RemoteChannelSide_MsgIdDistributedByFastModOldMessageAlreadyProcessed, msgId), null);
                        }
                    }
                }
                else
                {
                    Log(Messages.RemoteChannelSide_PackageHasBeenReceivedBefore, null);
                }
            }
            else
            {
                _monitorEmptyCounter += 1L;
                // With the 10 ms sleep, 500 empty reads mean at least five seconds without data;
                // the counter then restarts, so the line repeats about every five seconds of
                // silence.
                if (_monitorEmptyCounter >= 500L)
                {
                    _monitorEmptyCounter = 0L;
                    Log(string.Format("[RC] No packet has been received for {0} loop iterations", 500), null);
                }
            }
            Thread.Sleep(10);
            loopCanceled = false;
        }

        private void MonitorThread_BeforeStart()
        {
            // after a new connection was established we have to reset and clear data
            _monitorEmptyCounter = 0L;
            // Packets left over from a previous connection must not combine with new ones into a
            // false sequence.
            _channelPacketList.Clear();
        }

        private void MonitorThread_AfterCancelFromError(Exception exception)
        {
            try
            {
                // Close errors are swallowed, so the listener is always told why the worker ended.
                Close();
            }
            catch
            {
                //ignore this exception
            }
            InvokeWorkerThreadEndedWithException(exception);
        }

        /// <summary>
        /// Keeps a bounded record of processed message ids so the monitor can skip messages it has
        /// already handled.
        /// </summary>
        private sealed class RecentMessageIds
        {
            private readonly Dictionary<int, byte> _dictionary = new Dictionary<int, byte>();
            private readonly List<int> _helpList = new List<int>();

            public bool IsRecentlySeen(int msgId)
            {
                lock (this)
                {
                    return _dictionary.ContainsKey(msgId);
                }
            }

            public void RememberMessageId(int msgId)
            {
                lock (this)
                {
                    _helpList.Add(msgId);
                    // Only the 10 newest ids are kept in order; they are what survives a reset of
                    // the dictionary.
                    while (_helpList.Count > 10)
                    {
                        _helpList.RemoveAt(0);
                    }
                    // Add throws on a duplicate key; callers remember an id only after
                    // IsRecentlySeen returned false for it.
                    _dictionary.Add(msgId, 0);
                    // When the 1001st id is stored, the dictionary is cleared and refilled with
                    // just the 10 newest ids, so older ids will be accepted again.
                    if (_dictionary.Count <= 1000)
                    {
                        return;
                    }
                    Log(Messages.RemoteChannelSide_FastModeHelpDictExceededMaxCapSize, null);
                    _dictionary.Clear();
                    foreach (var key in _helpList)
                    {
                        Log(string.Format(Messages.RemoteChannelSide_ReaddingMsgIdToFastModeHelpDict, key), null);
                        _dictionary.Add(key, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Carries the message and its owner, so the event thread can start with a parameterless
        /// method.
        /// </summary>
        private sealed class PendingMessageDispatch
        {
            public Message Message;
            public RemoteChannelServerSide Owner;

            internal void Dispatch()
            {
                Owner.InvokeReceivedEventMessageFromClient(Message);
            }
        }
    }
}
