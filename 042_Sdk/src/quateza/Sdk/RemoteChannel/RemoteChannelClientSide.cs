/*
 * Sends and receives framed messages for the client end of a named-pipe channel, splitting
 * outgoing messages into packets and rebuilding incoming ones from packets. Outgoing messages are
 * cut into ChannelPackets by AddMessageToOutPacketList and queued. GetNextPacket hands out one
 * queued packet per call and keeps sent messages until an ack arrives or they time out.
 * PacketProcessing adds each received packet to a reassembly list and, once a sequence is
 * complete, dispatches it as a method call or an ack. _thisLock guards the incoming list, and
 * _outgoingMessageListLock guards both outgoing lists. Subclasses supply the error, ack and method
 * hooks.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.NamedPipes;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.RemoteChannel
{
	/// <summary>
	/// Client side remote channel class
	/// </summary>
	public abstract partial class RemoteChannelClientSide
	{
		/// <summary>
		/// A Message with a channel message id plus the time of its last complete send and the
		/// number of complete sends, used by GetNextPacket to decide on retries.
		/// </summary>
		public class OutgoingMessage : Message
		{
			/// <summary>
			/// Constructor
			/// </summary>
			public OutgoingMessage(IEnumerable<DataType> content, Int16 typeId)
				: base(content, typeId)
			{
				// Without an explicit id, the id comes from
				// ChannelPacketList.GetNextMsgIdClientSide().
				SetOutgoingMessageId(ChannelPacketList.GetNextMsgIdClientSide());
				TrySendCount = 0;
			}

			/// <summary>
			/// Constructor
			/// </summary>
			public OutgoingMessage(Int32 messageId, IEnumerable<DataType> content, Int16 typeId)
				: base(content, typeId)
			{
				SetOutgoingMessageId(messageId);
				TrySendCount = 0;
			}

			/// <summary>
			/// Acks are matched to messages by this id in the -5 branch of PacketProcessing.
			/// </summary>
			public Int32 OutgoingMessageId { get { return _outgoingMessageId; } }

			private void SetOutgoingMessageId(Int32 outgoingMessageId)
			{
				_outgoingMessageId = outgoingMessageId;
			}

			public DateTime LastPacketSentTimestamp
			{
				set { _lastPacketSentTimestamp = value; }
				get { return _lastPacketSentTimestamp; }
			}

			public Int32 TrySendCount
			{
				set { _trySendCount = value; }
				get { return _trySendCount; }
			}

			private Int32 _outgoingMessageId;
			private DateTime _lastPacketSentTimestamp;
			private Int32 _trySendCount;
		}

		private readonly WorkerThread _serverWorker;
		private readonly object _thisLock = new object();
		private readonly object _outgoingMessageListLock = new object();

		/// <summary>
		/// Messages that have been fully sent and are waiting for an ack; the -5 branch removes
		/// them and GetNextPacket expires or resends them.
		/// </summary>
		private readonly List<OutgoingMessage> _outgoingMessageList = new List<OutgoingMessage>();
		/// <summary>
		/// While the field is 0 or less, AddMessageToOutPacketList throws, so a positive value has
		/// to be assigned before any message is queued.
		/// </summary>
		private Int32 _outgoingPacketListMaxSize = Int32.MinValue;
		private SyncNamedPipe _namedPipe;
		private readonly ChannelPacketList _inPacketList = new ChannelPacketList(Int32.MaxValue);
		/// <summary>
		/// Packets waiting to be sent in order, each paired with its message so GetNextPacket can
		/// tell when the last packet of a message goes out.
		/// </summary>
		private readonly List<KeyValuePair<ChannelPacket, OutgoingMessage>> _outPacketList = new List<KeyValuePair<ChannelPacket, OutgoingMessage>>();
		private readonly string _pipeName;
		private readonly int _piperBufferSize;

		/// <summary>
		/// Constructor
		/// </summary>
		protected RemoteChannelClientSide(String pipeName, Int32 piperBufferSize)
		{
			_pipeName = pipeName;
			_piperBufferSize = piperBufferSize;
			// The worker runs LoopMethod repeatedly and calls AfterError when it stops because of
			// an exception.
			_serverWorker = new WorkerThread();
			_serverWorker.LoopMethod += LoopMethod;
			_serverWorker.AfterCancelFromError += AfterError;
		}

		/// <summary>
		/// Log
		/// </summary>
		private static void Log(String logString, Exception e)
		{
			SdkLogging.Log("RemoteChannelClientSide: " + logString, e);
		}

		private void AfterError(Exception error)
		{
			// The finally ensures the subclass is notified even if logging or closing the pipe
			// throws.
			try
			{
				Log("Error within packet processing loop", error);
				CleanupAfterThreadError("Error within packet processing loop");
			}
			catch (Exception unhandledException)
			{
				Log("Unhandled exception within AfterError", unhandledException);
			}
			finally
			{
				RunAfterCancelFromError();
			}
		}

		private void PacketProcessing(Byte[] packetData)
		{
			ChannelPacketList packetList = null;

			Log("Packet processing start", null);
			try
			{
				lock (_thisLock)
				{
					// The whole array is taken as one packet.
					_inPacketList.Add(new ChannelPacket(packetData, packetData.Length));
					// The complete sequence is taken out of the shared list while the lock is
					// still held, so another call cannot reassemble it a second time; decoding
					// then runs outside the lock.
					packetList = _inPacketList.FindFirstCompleteSequence();
					if (packetList != null)
					{
						if (packetList.Count > 0)
						{
							_inPacketList.Remove(packetList);
						}
					}
				}

				// have packet list while no other thread will access it
				if ((null != packetList) && (packetList.Count > 0))
				{
					// Type and message id are read from the first packet of the sequence.
					short type = packetList[0].Type;
					int msgId = packetList[0].MsgId;
					byte[] msgTrunk = packetList.GetData();
					Log(String.Format("packetList.MsgId={0} packetList.MsgType={1} packetList.PacketList.Count={2} packetList.byteArray.Length={3}", msgId, type, packetList.Count, (long)msgTrunk.Length), null);

					// Type -1 carries a method call and -5 an ack; any other type throws and ends
					// up in the outer catch.
					switch (type)
					{
						// Outgoing method from client/thin client
						case -1:
							{
								try
								{
									var message = new Message(msgTrunk, 0, type);
									if (message.Content.Count <= 0)
									{
										throw new ApplicationException("RemoteChannelServer.PacketProcessing(): CommonTypeIdent expects at least one content containing the method name.");
									}
									// The first content must be a Utf8StringDataType, which the
									// exception text describes as the method name.
									if (!(message.Content[0] is Utf8StringDataType))
									{
										throw new ApplicationException("RemoteChannelServer.PacketProcessing(): CommonTypeIdent expects first message of type Utf8StringDataType containing the method name.");
									}

									// call virtual method
									ProcessIncommingMethod(message, msgId);
								}
								catch (Exception ex)
								{
									// Validation and subclass errors are wrapped, so
									// RunAfterPacketProcessingError sees a single kind of failure
									// for this branch.
									throw new ApplicationException("RemoteChannelServer.PacketProcessing(): CommonTypeIdent", ex);
								}
								break;
							}
						// Ack for outgoing method
						case -5:
							{
								try
								{
									var message = new Message(msgTrunk, 0, type);
									// Content[0] must be a Boolean that is true and Content[1] an
									// Int32 holding the acked message id; a false flag throws.
									if (!(bool)message.Content[0].GetValue())
									{
										throw new ApplicationException("RemoteChannelServer.PacketProcessing(): AckTypeIdent: first entry is not the ack-Boolean.");
									}

									int gotAckOutgoingMessageId = (int)message.Content[1].GetValue();
									Log(String.Format("RemoteChannelServer.PacketProcessing(): AckTypeIdent: Received ack for outgoing message id={0}", gotAckOutgoingMessageId), null);
									lock (_outgoingMessageListLock)
									{
										// An unknown id removes nothing. The break is needed
										// because changing the list inside foreach would make the
										// next step of the enumeration throw.
										foreach (OutgoingMessage outgoingMessage in _outgoingMessageList)
										{
											if (outgoingMessage.OutgoingMessageId == gotAckOutgoingMessageId)
											{
												_outgoingMessageList.Remove(outgoingMessage);
												break;
											}
										}
									}
								}
								catch (Exception ex)
								{
									throw new ApplicationException("RemoteChannelServer.PacketProcessing(): AckTypeIdent", ex);
								}
								break;
							}
						default:
							throw new ApplicationException(String.Format("RemoteChannelServer.PacketProcessing(): Unknown message type: {0}", packetList[0].Type));
					}

				}
				Log("Packet processing stop", null);
			}
			catch (Exception ex)
			{
				// Errors do not reach the caller; the subclass gets them through
				// RunAfterPacketProcessingError.
				Log("PacketProcessing", ex);
				RunAfterPacketProcessingError(ex);
			}
		}

		private byte[] GetNextPacket()
		{
			byte[] data;

			Log("Get next packet start", null);
			try
			{
				lock (_outgoingMessageListLock)
				{
					// Pending acks are only checked once every queued packet has been sent.
					if ((null == _outPacketList) || (0 == _outPacketList.Count))
					{
						if ((null == _outgoingMessageList) || (0 == _outgoingMessageList.Count))
						{
							Log("RemoteChannelClientSide.GetNextPacket(): Nothing to send..",null);
							return new byte[0];
						}

						var exportPacketList = new List<OutgoingMessage>();
						foreach (OutgoingMessage message in _outgoingMessageList)
						{
							// Example: a message last sent 15 seconds ago is requeued as packets,
							// one sent 130 seconds ago is dropped, and one sent 5 seconds ago
							// keeps waiting.
							TimeSpan lastTimeSpan = DateTime.Now.Subtract(message.LastPacketSentTimestamp);
							if (lastTimeSpan.TotalSeconds > 120)
							{
								Log(String.Format("RemoteChannelClientSide.GetNextPacket(): Still no ack received for messageId={0}. Abort this message.",message.OutgoingMessageId), null);
								exportPacketList.Add(message);
								continue;
							}
							if (lastTimeSpan.TotalSeconds > 10)
							{
								Log(String.Format("RemoteChannelClientSide.GetNextPacket(): Still no ack received for messageId={0}. Enqueue again.",message.OutgoingMessageId), null);
								exportPacketList.Add(message);
								AddMessageToOutPacketList(message);
							}
						}

						// Removal happens after the loop because the list cannot change while
						// foreach is running over it.
						foreach (OutgoingMessage message in exportPacketList)
						{
							_outgoingMessageList.Remove(message);
						}

						// Every aged message may have been aborted, which leaves nothing to send.
						if ((null == _outPacketList) || (0 == _outPacketList.Count))
						{
							Log("RemoteChannelClientSide.GetNextPacket(): Nothing to send..", null);
							return new byte[0];
						}
					}

					KeyValuePair<ChannelPacket, OutgoingMessage> packet = _outPacketList[0];
					_outPacketList.RemoveAt(0);
					// The count is only raised when no following packet belongs to the same
					// message, that is, when the message's last packet leaves the queue.
					if ((0 == _outPacketList.Count) || (_outPacketList[0].Value != packet.Value))
					{
						// increase send counter only for complete message not for packets of a message
						++packet.Value.TrySendCount;

						// enqueue packet only when 
						//		ack enabled
						//		and
						//		counter small
						// else drop it
						if (UseAck() && packet.Value.TrySendCount < 2)
						{
							Log(String.Format("RemoteChannelClientSide.GetNextPacket(): Enqueue message MessageId={0} for sending retry.", packet.Key.MsgId), null);
							packet.Value.LastPacketSentTimestamp = DateTime.Now;
							_outgoingMessageList.Add(packet.Value);
						}
						else
						{
							Log(String.Format("RemoteChannelClientSide.GetNextPacket(): Drop message MessageId={0} after ack or packet counter missed.", packet.Key.MsgId), null);
						}
					}

					byte[] pd = packet.Key.ToByte();
					Log("Get next packet stop", null);
					return pd;
				}
			}
			catch (Exception e)
			{
				Log("GetNextPacket", e);
				// A failure is reported to the caller the same way as having nothing to send, as
				// an empty array.
				data = new byte[0];
			}
			return data;
		}

		public void AddMessageToOutPacketList(OutgoingMessage message)
		{
			if (_outgoingPacketListMaxSize <= 0)
			{
				throw new ApplicationException(String.Format("RemoteChannelClientSide.AddMessage() _outgoingPacketListMaxSize={0} <= 0", _outgoingPacketListMaxSize));
			}

			// Message splitting is capped by _outgoingPacketListMaxSize.
			var messageChannelPacketList = new ChannelPacketList(_outgoingPacketListMaxSize);
			messageChannelPacketList.AddMessage(message, message.OutgoingMessageId);

			Log(String.Format("RemoteChannelClientSide message id={0} type={1} spilled to count={2} packets, with {3} bytes", new object[]{message.OutgoingMessageId, message.GetTypeId(), messageChannelPacketList.Count, (long)messageChannelPacketList.GetData().Length}), null);
			// The SHA-1 hash of each packet is computed only to be written to the log.
			using (var sha = new System.Security.Cryptography.SHA1Managed())
			{
				foreach (ChannelPacket channelPacket in messageChannelPacketList)
				{
					var hash = Convert.ToBase64String(sha.ComputeHash(channelPacket.ToByte()));
					Log(String.Format("packet with message id={0} type={1} seq={2} hash={3}", new object[]{channelPacket.MsgId, channelPacket.Type, channelPacket.PacketSequenceNr, hash}), null);
				}
			}
			// All packets of the message are appended under one lock, so they stay next to each
			// other in the queue; GetNextPacket's last-packet check depends on this.
			lock (_outgoingMessageListLock)
			{
				foreach (ChannelPacket channelPacket in messageChannelPacketList)
				{
					_outPacketList.Add(new KeyValuePair<ChannelPacket, OutgoingMessage>(channelPacket, message));
				}
			}
		}

		private void CleanupAfterThreadError(String type)
		{
			Log("CleanupAfterError " + type + "..", null);
			try
			{
				// Closing the pipe and clearing the field leaves nothing usable behind after a
				// worker error; any exception is logged and not passed on.
				_namedPipe.Close();
				_namedPipe = null;
			}
			catch (Exception ex)
			{
				Log("CleanupAfterError", ex);
			}
			finally
			{
				Log("CleanupAfterError finished", null);
			}
		}

		/// <summary>
		/// Called last by AfterError, after the worker stopped because of an exception.
		/// </summary>
		protected abstract void RunAfterCancelFromError();

		protected abstract void RunAfterEndSession();

		protected abstract void RunAfterNamedPipeConnectionEstablished();

		/// <summary>
		/// Gets each exception caught in PacketProcessing, including those for unknown message
		/// types.
		/// </summary>
		protected abstract void RunAfterPacketProcessingError(Exception ex);

		/// <summary>
		/// When false, no sent message is kept for an ack, so it is never resent.
		/// </summary>
		protected abstract bool UseAck();

		/// <summary>
		/// Gets a decoded type -1 message whose first content is a Utf8StringDataType, together
		/// with the message id of its first packet.
		/// </summary>
		protected abstract void ProcessIncommingMethod(Message message, Int32 messageId);

		public void Start()
		{
			// Calling Start while the worker is already running does nothing, so it can be called
			// more than once.
			if (true == _serverWorker.Working())
			{
				return;
			}
			_serverWorker.Start(System.Threading.ThreadPriority.Normal, true);
		}
	}
}
