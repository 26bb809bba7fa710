/*
 * Server side of a message channel that runs over an abstract native transport. Open reads the
 * chunk sizes, starts a polling worker thread and may run a derived-class handshake. CallMethod
 * splits a request into packets and blocks on an event until the worker reassembles a matching
 * reply. The worker also acknowledges messages, drops repeated message ids and hands event
 * messages to a listener on new background threads. A maxSendLength of -1 is the closed marker,
 * and the open state is shared under LockObject. Two native classes at the end declare P/Invoke
 * entry points into DLLs that their static constructors load from embedded resources.
 */
using global::System.Runtime.InteropServices;

namespace quateza.Sdk.RemoteChannel {
	/// <summary>
	/// Derived classes supply the handshake and the exception built for error replies; everything
	/// else about framing, waiting and dispatch is handled here.
	/// </summary>
	public abstract class RemoteChannelServerSide {
		/// <summary>
		/// The instance starts closed, with both lengths at -1; the worker callbacks are wired
		/// here, but the worker only runs once Open starts it.
		/// </summary>
		protected RemoteChannelServerSide(quateza.Sdk.RemoteChannel.Implementation.AbstractChannel channel) {
			this.channel = channel;
			maxSendLength = -1;
			maxReceiveLength = -1;
			wasOpenedBefore = false;
			LockObject = new object();
			workerThread = new quateza.Sdk.Utilities.WorkerThread();
			workerThread.LoopMethod += new quateza.Sdk.Utilities.WorkerThread.WorkerThreadCancelMethod(WorkerLoop);
			workerThread.BeforeThreadStart += new quateza.Sdk.Utilities.WorkerThread.WorkerThreadMethod(BeforeWorkerStart);
			workerThread.AfterCancelFromError += new quateza.Sdk.Utilities.WorkerThread.WorkerThreadError(OnWorkerError);
		}
		/// <summary>
		/// Called by Open after the worker has started, so packets arriving during the handshake
		/// are read. The result decides whether the worker sends acknowledgements and filters
		/// repeated ids.
		/// </summary>
		protected abstract bool PerformHandshake();
		/// <summary>
		/// CallMethod throws the returned exception when a reply has type -3; it receives the
		/// call's message id, the request sent and the error reply.
		/// </summary>
		protected abstract global::System.Exception RaiseException(int methodId, string methodName, quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Message sentMessge, quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Message exceptionMessage);
		private static void Log(string message, global::System.Exception exception) {
			SdkLogging.Log(global::MethodNameTable.GetName(1365131885) + message, exception);
		}
		/// <summary>
		/// Both listeners are replaced together under listenerLock; passing null for either turns
		/// that notification off.
		/// </summary>
		public void SetRemoteChannelEventListeners(RemoteChannelServerSide.ReceivedEventMessageFromClientEventHandler receivedEventMessageFromClient, RemoteChannelServerSide.OnWorkerThreadEndedWithExceptionEventHandler onWorkerThreadEndedWithException) {
			lock (listenerLock) {
				eventMessageHandler = receivedEventMessageFromClient;
				workerExceptionHandler = onWorkerThreadEndedWithException;
			}
		}
		/// <summary>
		/// The handler runs while listenerLock is held, so a concurrent
		/// SetRemoteChannelEventListeners waits until it returns.
		/// </summary>
		private void RaiseWorkerThreadEndedWithException(global::System.Exception exception) {
			lock (listenerLock) {
				RemoteChannelServerSide.OnWorkerThreadEndedWithExceptionEventHandler handler = workerExceptionHandler;
				if (handler != null) {
					handler(exception);
				}
			}
		}
		private void RaiseReceivedEventMessage(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Message message) {
			lock (listenerLock) {
				RemoteChannelServerSide.ReceivedEventMessageFromClientEventHandler handler = eventMessageHandler;
				if (handler != null) {
					handler(message);
				}
			}
		}
		/// <summary>
		/// The open state comes only from maxSendLength; -1 means closed.
		/// </summary>
		public bool IsOpen() {
			lock (LockObject) {
				return maxSendLength != -1;
			}
		}
		/// <summary>
		/// The worker is stopped, with a 10000 ms limit, before LockObject is taken. A second Close
		/// finds IsOpen false and returns without touching the channel.
		/// </summary>
		public void Close() {
			workerThread.Stop(10000);
			lock (LockObject) {
				if (!IsOpen()) {
					return;
				}
				maxSendLength = -1;
				maxReceiveLength = -1;
				channel.NativeClose();
			}
		}
		public void Open() {
			Open(false);
		}
		/// <summary>
		/// With allowFastOpenIfPossible the handshake is skipped only on a reopen, and
		/// handshakeSucceeded keeps its value from the earlier open. The first Open(true) still
		/// handshakes because wasOpenedBefore is false.
		/// </summary>
		public void Open(bool allowFastOpenIfPossible) {
			lock (LockObject) {
				if (IsOpen()) {
					return;
				}
				// NativeOpen sits outside the try, so if it throws there is nothing to undo and
				// the state stays closed.
				channel.NativeOpen();
				try {
					channel.NativeClearInputBuffer();
					channel.NativeClearOutputBuffer();
					global::quateza.Sdk.RemoteChannel.Implementation.MaxChunkSizeDescriptor maxChunkSize = channel.NativeGetMaxDataLength();
					maxSendLength = maxChunkSize.Send;
					maxReceiveLength = maxChunkSize.Receive;
					// The packet list and the id history are rebuilt on every open, so ids seen
					// before a reopen are not treated as repeats.
					receivedPackets = new quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel.ChannelPacketList(maxReceiveLength);
					msgIdHistory = new RemoteChannelServerSide.MsgIdHistory();
					// The worker must run before PerformHandshake, because handshake replies
					// arrive through WorkerLoop.
					workerThread.Start(global::System.Threading.ThreadPriority.Highest, true);
					if (!allowFastOpenIfPossible || !wasOpenedBefore) {
						handshakeSucceeded = PerformHandshake();
					}
					wasOpenedBefore = true;
				}
				catch (global::System.Exception exception) {
					// On any failure the instance is reset to closed and the channel and worker
					// are shut down, with their own errors swallowed. The original exception is
					// then rethrown; wasOpenedBefore stays unchanged.
					Log(string.Format(global::MethodNameTable.GetName(1365131917), typeof(quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel.AbstractRemoteChannel).FullName, exception), null);
					maxSendLength = -1;
					maxReceiveLength = -1;
					try {
						try {
							channel.NativeClose();
						}
						catch {
						}
					}
					finally {
						try {
							workerThread.Stop(10000);
						}
						catch {
						}
					}
					throw;
				}
			}
		}
		/// <summary>
		/// Returns null when closed (length -1) or when the read yields no bytes; the buffer is
		/// sized to one receive chunk.
		/// </summary>
		private quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel.ChannelPacket ReadPacket() {
			if (maxReceiveLength > 0) {
				byte[] buffer = new byte[maxReceiveLength];
				int bytesRead = channel.NativeReadData(buffer);
				if (bytesRead <= 0) {
					return null;
				}
				return new quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel.ChannelPacket(buffer, bytesRead);
			}
			return null;
		}
		/// <summary>
		/// Splits the message into packets no longer than maxSendLength and writes them in list
		/// order. It takes no lock itself: CallMethod calls it under LockObject and WorkerLoop
		/// calls it for acknowledgements.
		/// </summary>
		private void SendMessage(int msgId, quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Message message) {
			if (maxSendLength == -1) {
				throw new global::quateza.Sdk.RemoteChannel.RemoteChannelProtocolException(global::MethodNameTable.GetName(1365137726));
			}
			quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel.ChannelPacketList packets = new quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel.ChannelPacketList(maxSendLength);
			packets.AddMessage(message, msgId);
			Log(string.Format(global::MethodNameTable.GetName(1365131951), msgId, packets[0].Type, packets.Count), null);
			foreach (quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel.ChannelPacket packet in packets) {
				channel.NativeWriteData(packet.ToByte());
			}
		}
		/// <summary>
		/// The whole call runs under LockObject, so only one call is outstanding at a time. The
		/// worker never takes that lock and can still deliver the reply. The request content is the
		/// method name followed by the parameters, so two parameters give three elements.
		/// </summary>
		public object[] CallMethod(string methodName, quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[] parameters, global::System.Type[] resultValueTypes, int responseTimeout) {
			Log(global::MethodNameTable.GetName(1365132002) + methodName + global::MethodNameTable.GetName(1365132024), null);
			lock (LockObject) {
				Log(global::MethodNameTable.GetName(1365132002) + methodName + global::MethodNameTable.GetName(1365132567), null);
				try {
					if (maxSendLength == -1) {
						throw new global::quateza.Sdk.RemoteChannel.RemoteChannelProtocolException(global::MethodNameTable.GetName(1365137726));
					}
					quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[] content = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[1 + (parameters != null ? parameters.Length : 0)];
					Log(string.Format(global::MethodNameTable.GetName(1365132568), methodName, responseTimeout), null);
					content[0] = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType(methodName);
					if (parameters != null) {
						global::System.Array.Copy(parameters, 0, content, 1, parameters.Length);
					}
					// Requests are sent as message type -1.
					quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Message request = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Message((global::System.Collections.Generic.IEnumerable<quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType>)content, (short)(-1));
					// The event and the reply slot are cleared before sending, so a leftover reply
					// cannot satisfy this call.
					responseReceived.Reset();
					responseMessage = null;
					quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Message response;
					// The worker compares incoming reply ids with pendingMsgId to pick this call's
					// response.
					int callMsgId = quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel.ChannelPacketList.GetNextMsgIdServerSide();
					try {
						pendingMsgId = callMsgId;
						SendMessage(pendingMsgId, request);
						// The WaitOne result is ignored; a still-null responseMessage is how a
						// timeout is detected.
						responseReceived.WaitOne(responseTimeout, false);
						if (responseMessage == null) {
							throw new global::quateza.Sdk.RemoteChannel.RemoteChannelProtocolException(string.Format(global::MethodNameTable.GetName(1365132633), pendingMsgId, responseTimeout));
						}
						response = responseMessage;
					}
					finally {
						// Setting pendingMsgId back to 0 makes replies that arrive late get logged
						// and dropped instead of stored.
						pendingMsgId = 0;
						responseMessage = null;
					}
					short typeId = response.GetTypeId();
					if (typeId == -3) {
						throw RaiseException(callMsgId, methodName, request, response);
					}
					if (typeId == -2) {
						// A -2 result must hold exactly one element per expected type. Each
						// element's runtime type must match exactly, unless DataType itself is
						// expected, which accepts any element. Values are returned unwrapped
						// through GetValue.
						if (response.Content.Count != resultValueTypes.Length) {
							throw new global::quateza.Sdk.RemoteChannel.RemoteChannelProtocolException(string.Format(global::MethodNameTable.GetName(1365132704), methodName, response.Content.Count));
						}
						object[] results = new object[resultValueTypes.Length];
						for (int i = 0; i < results.Length; i++) {
							if (resultValueTypes[i] != typeof(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType) && response.Content[i].GetType() != resultValueTypes[i]) {
								throw new global::quateza.Sdk.RemoteChannel.RemoteChannelProtocolException(string.Format(global::MethodNameTable.GetName(1365132774), new object[]
								{methodName, i, response.Content[i].GetType().Name, resultValueTypes[i]}));
							}
							results[i] = response.Content[i].GetValue();
						}
						return results;
					}
					// Any type id other than -2 or -3 is rejected.
					throw new global::quateza.Sdk.RemoteChannel.RemoteChannelProtocolException(string.Format(global::MethodNameTable.GetName(1365132340), response.GetTypeId()));
				}
				catch (global::System.Exception exception) {
					Log(global::MethodNameTable.GetName(1365132002) + methodName + global::MethodNameTable.GetName(1365132399), exception);
					throw;
				}
				finally {
					Log(global::MethodNameTable.GetName(1365132002) + methodName + global::MethodNameTable.GetName(1365132415), null);
				}
			}
		}
		/// <summary>
		/// Handles one read per call, then sleeps 10 ms. cancel is always false, so the loop ends
		/// only through Stop or an exception.
		/// </summary>
		private void WorkerLoop(out bool cancel) {
			quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel.ChannelPacket packet = ReadPacket();
			if (packet != null) {
				emptyReadCount = 0L;
				Log(string.Format(global::MethodNameTable.GetName(1365132418), new object[]
				{packet.MsgId, packet.Type, packet.PacketSequenceNr, packet.Size, packet.GetRawHeaderB64(), packet.GetDataHash(sha1)}), null);
				// A false result means the packet was already held; it is only logged.
				if (receivedPackets.AddPacketIfNotContained(packet)) {
					// Stays null until every packet of some message has arrived.
					quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel.ChannelPacketList sequence = receivedPackets.FindFirstCompleteSequence();
					if (sequence != null) {
						short packetType = sequence[0].Type;
						int msgId = sequence[0].MsgId;
						Log(string.Format(global::MethodNameTable.GetName(1365132539), msgId), null);
						if (handshakeSucceeded) {
							Log(string.Format(global::MethodNameTable.GetName(1365133111), msgId), null);
							// The acknowledgement is a type -5 message carrying true and the
							// received message id, sent under a fresh server-side id.
							quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Message acknowledge = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Message((global::System.Collections.Generic.IEnumerable<quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType>)new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType[]
							{new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.BoolDataType(true), new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(msgId)}, (short)(-5));
							SendMessage(quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel.ChannelPacketList.GetNextMsgIdServerSide(), acknowledge);
						}
						// The sequence is removed before dispatch whatever follows, so a message
						// is reassembled only once.
						receivedPackets.Remove(sequence);
						// Before a successful handshake every message is dispatched and nothing is
						// recorded. After it, an id already in the history is logged and dropped,
						// though it was still acknowledged above.
						if (!handshakeSucceeded || !msgIdHistory.ContainsMsgId(msgId)) {
							RemoteChannelServerSide.PendingDispatch dispatch = new RemoteChannelServerSide.PendingDispatch();
							dispatch.owner = this;
							if (handshakeSucceeded) {
								msgIdHistory.RecordMsgId(msgId);
							}
							dispatch.ReceivedMessage = new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Message(sequence.GetData(), 0, sequence[0].Type);
							Log(string.Format(global::MethodNameTable.GetName(1365133154), dispatch.ReceivedMessage.GetTypeId()), null);
							// Types -2 and -3 are replies. Only one whose id equals pendingMsgId
							// is handed to the waiting CallMethod; others are logged.
							if (packetType == -2 || packetType == -3) {
								Log(global::MethodNameTable.GetName(1365133197), null);
								if (pendingMsgId == sequence[0].MsgId) {
									responseMessage = dispatch.ReceivedMessage;
									// If Set fails, a protocol exception is thrown out of the
									// worker loop.
									if (!responseReceived.Set()) {
										throw new global::quateza.Sdk.RemoteChannel.RemoteChannelProtocolException(global::MethodNameTable.GetName(1365133285));
									}
								}
								else {
									Log(string.Format(global::MethodNameTable.GetName(1365132831), sequence[0].MsgId), null);
								}
							}
							else if (packetType == -4) {
								Log(global::MethodNameTable.GetName(1365132893), null);
								// Each -4 event message gets its own background thread, so a slow
								// listener does not stall reading; the order of delivery across
								// threads is not fixed.
								new global::System.Threading.Thread(new global::System.Threading.ThreadStart(dispatch.DispatchMessage)){IsBackground = true}.Start();
							}
							else {
								Log(global::MethodNameTable.GetName(1365132938), null);
								// Any other packet type throws out of the worker loop.
								throw new global::quateza.Sdk.RemoteChannel.RemoteChannelProtocolException(string.Format(global::MethodNameTable.GetName(1365133001), packetType));
							}
						}
						else {
							Log(string.Format(global::MethodNameTable.GetName(1365133046), msgId), null);
						}
					}
				}
				else {
					Log(global::MethodNameTable.GetName(1365145896), null);
				}
			}
			else {
				emptyReadCount++;
				// Every 500 consecutive empty reads (at least 5 seconds given the 10 ms sleep),
				// one log line is written and the count restarts.
				if (emptyReadCount >= 500L) {
					emptyReadCount = 0L;
					Log(string.Format(global::MethodNameTable.GetName(1365145963), 500), null);
				}
			}
			global::System.Threading.Thread.Sleep(10);
			cancel = false;
		}
		/// <summary>
		/// Runs as the worker starts and relies on Open having created receivedPackets beforehand.
		/// </summary>
		private void BeforeWorkerStart() {
			emptyReadCount = 0L;
			receivedPackets.Clear();
		}
		/// <summary>
		/// Registered as the worker's error callback: it closes the channel, ignoring failures,
		/// then reports the exception to the listener.
		/// </summary>
		private void OnWorkerError(global::System.Exception exception) {
			try {
				Close();
			}
			catch {
			}
			RaiseWorkerThreadEndedWithException(exception);
		}
		/// <summary>
		/// Bounded record of seen message ids. It locks on itself and is written only from the
		/// worker.
		/// </summary>
		private sealed class MsgIdHistory {
			public bool ContainsMsgId(int msgId) {
				lock (this) {
					return knownMsgIds.ContainsKey(msgId);
				}
			}
			public void RecordMsgId(int msgId) {
				lock (this) {
					recentMsgIds.Add(msgId);
					// Keeps only the ten most recently recorded ids.
					while (recentMsgIds.Count > 10) {
						recentMsgIds.RemoveAt(0);
					}
					// Dictionary.Add throws on a duplicate key; WorkerLoop records an id only
					// after ContainsMsgId returned false.
					knownMsgIds.Add(msgId, 0);
					// When the 1001st id is added, the set is cleared and refilled with the ten
					// most recent ids, the current one among them.
					if (knownMsgIds.Count > 1000) {
						RemoteChannelServerSide.Log(global::MethodNameTable.GetName(1365131801), null);
						knownMsgIds.Clear();
						foreach (int recentMsgId in recentMsgIds) {
							RemoteChannelServerSide.Log(string.Format(global::MethodNameTable.GetName(1365131832), recentMsgId), null);
							knownMsgIds.Add(recentMsgId, 0);
						}
					}
				}
			}

			private readonly global::System.Collections.Generic.Dictionary<int, byte> knownMsgIds = new global::System.Collections.Generic.Dictionary<int, byte>();

			private readonly global::System.Collections.Generic.List<int> recentMsgIds = new global::System.Collections.Generic.List<int>();
		}
		public delegate void OnWorkerThreadEndedWithExceptionEventHandler(global::System.Exception exception);
		public delegate void ReceivedEventMessageFromClientEventHandler(quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Message message);
		/// <summary>
		/// Carries the message and its owner into the parameterless ThreadStart used for event
		/// dispatch.
		/// </summary>
		private sealed class PendingDispatch {
			internal void DispatchMessage() {
				owner.RaiseReceivedEventMessage(ReceivedMessage);
			}
			public global::quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Message ReceivedMessage;

			public global::quateza.Sdk.RemoteChannel.RemoteChannelServerSide owner;
		}
		/// <summary>
		/// A manual-reset event; CallMethod resets it before each send and the worker sets it on a
		/// matching reply.
		/// </summary>
		private readonly global::System.Threading.ManualResetEvent responseReceived = new global::System.Threading.ManualResetEvent(false);
		/// <summary>
		/// Used only to hash packet data for the receive log line.
		/// </summary>
		private readonly global::System.Security.Cryptography.SHA1Managed sha1 = new global::System.Security.Cryptography.SHA1Managed();
		private readonly object listenerLock = new object();
		private readonly global::quateza.Sdk.RemoteChannel.Implementation.AbstractChannel channel;
		/// <summary>
		/// -1 while closed; otherwise the send chunk size reported by the channel.
		/// </summary>
		private int maxSendLength;
		private int maxReceiveLength;
		protected readonly object LockObject;
		/// <summary>
		/// Written by the calling thread and read by the worker; 0 means no call is waiting.
		/// </summary>
		private volatile int pendingMsgId;
		/// <summary>
		/// Written by the worker and read by CallMethod after the wait ends.
		/// </summary>
		private volatile quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Message responseMessage;
		/// <summary>
		/// Set only after an open succeeds, including its handshake.
		/// </summary>
		private bool wasOpenedBefore;
		/// <summary>
		/// Holds the last handshake result; a fast reopen reuses it.
		/// </summary>
		private bool handshakeSucceeded;
		private readonly global::quateza.Sdk.Utilities.WorkerThread workerThread;
		private global::quateza.Sdk.RemoteChannel.RemoteChannelServerSide.OnWorkerThreadEndedWithExceptionEventHandler workerExceptionHandler;
		private global::quateza.Sdk.RemoteChannel.RemoteChannelServerSide.ReceivedEventMessageFromClientEventHandler eventMessageHandler;
		private quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel.ChannelPacketList receivedPackets;
		private global::quateza.Sdk.RemoteChannel.RemoteChannelServerSide.MsgIdHistory msgIdHistory;
		private long emptyReadCount;
	}
}
namespace quateza.Sdk.RemoteChannel.Utilities.Native {
	/// <summary>
	/// P/Invoke declarations for a server-side channel DLL, with channel handles passed as int. The
	/// static constructor loads the DLL from an embedded resource before any member is first used,
	/// so the imports can resolve.
	/// </summary>
	public class CitrixVirtualDriverServerSide {
		[DllImport("quateza.Sdk.Citrix.VirtualDriver.ServerSide.dll", EntryPoint = "ChannelOpen", SetLastError = true)]
		public static extern int ChannelOpen(byte[] channelName, bool allowConsoleSession, ref int hVc);
		[DllImport("quateza.Sdk.Citrix.VirtualDriver.ServerSide.dll", EntryPoint = "ChannelClose", SetLastError = true)]
		public static extern int ChannelClose(int hVc);
		[DllImport("quateza.Sdk.Citrix.VirtualDriver.ServerSide.dll", EntryPoint = "QueryMaxPacketLength", SetLastError = true)]
		public static extern int QueryMaxPacketLength(int hVc);
		[DllImport("quateza.Sdk.Citrix.VirtualDriver.ServerSide.dll", EntryPoint = "Write", SetLastError = true)]
		public static extern int Write(int hVc, byte[] data, int length);
		[DllImport("quateza.Sdk.Citrix.VirtualDriver.ServerSide.dll", EntryPoint = "Read", SetLastError = true)]
		public static extern int Read(int hVc, byte[] data, int length);
		[DllImport("quateza.Sdk.Citrix.VirtualDriver.ServerSide.dll", EntryPoint = "ClearInBuffer", SetLastError = true)]
		public static extern int ClearInBuffer(int hVc);
		[DllImport("quateza.Sdk.Citrix.VirtualDriver.ServerSide.dll", EntryPoint = "ClearOutBuffer", SetLastError = true)]
		public static extern int ClearOutBuffer(int hVc);
		static CitrixVirtualDriverServerSide() {
			global::quateza.Sdk.Utilities.Native.NativeDllManager.LoadEmbeddedResourceDll(global::MethodNameTable.GetName(1365146019));
		}
	}
	/// <summary>
	/// P/Invoke declarations for a bridge DLL's virtual-channel open, read, write and close calls,
	/// with handles as int. Read and write report counts through ref parameters, and the static
	/// constructor loads the DLL from an embedded resource first.
	/// </summary>
	public class VdpRdpVcBridgeServerSide {
		[DllImport("vdp_rdpvcbridge.dll", EntryPoint = "VDP_VirtualChannelOpen", SetLastError = true)]
		public static extern int VDP_VirtualChannelOpen(int hServer, int sessionId, byte[] pVirtualName);
		[DllImport("vdp_rdpvcbridge.dll", EntryPoint = "VDP_VirtualChannelClose", SetLastError = true)]
		public static extern bool VDP_VirtualChannelClose(int hChannelHandle);
		[DllImport("vdp_rdpvcbridge.dll", EntryPoint = "VDP_VirtualChannelRead", SetLastError = true)]
		public static extern bool VDP_VirtualChannelRead(int hChannelHandle, int timeOut, byte[] buffer, int bufferSize, ref int bytesRead);
		[DllImport("vdp_rdpvcbridge.dll", EntryPoint = "VDP_VirtualChannelWrite", SetLastError = true)]
		public static extern bool VDP_VirtualChannelWrite(int hChannelHandle, byte[] buffer, int length, ref int bytesWritten);
		[DllImport("vdp_rdpvcbridge.dll", EntryPoint = "VDP_VirtualChannelOpenEx", SetLastError = true)]
		public static extern int VDP_VirtualChannelOpenEx(int sessionId, byte[] pVirtualName, int flags);
		static VdpRdpVcBridgeServerSide() {
			global::quateza.Sdk.Utilities.Native.NativeDllManager.LoadEmbeddedResourceDll(global::MethodNameTable.GetName(1365146079));
		}
	}
}
