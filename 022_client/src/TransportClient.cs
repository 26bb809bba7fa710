/*
 * Talks to a peer process over a pipe connection using a packet protocol. Each command is a UTF-8
 * command name followed by typed arguments, and each reply is either a list of values or a server
 * error. Open must succeed before any command, since SendCommand throws while the client is
 * closed. Close sends one last command and then drops the connection. The object's own lock guards
 * the open state across a whole exchange, while transmitLock limits Transmit to one request and
 * reply at a time.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using quateza.client.Classes.Sop.ServiceTypes;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Exceptions;

internal sealed class TransportClient
{
	public void Open()
	{
		lock (this)
		{
			if (!this.isOpen)
			{
				// The counter drops before each try, so there are three attempts with two 250 ms
				// waits; a DeviceBusyException on the third attempt is rethrown and isOpen stays
				// false.
				int retriesLeft = 3;
				for (;;)
				{
					try
					{
						retriesLeft--;
						this.connection = PipeConnection.OpenFile(UserFolder.GetUserFolderName(), 16384);
						break;
					}
					catch (DeviceBusyException)
					{
						if (retriesLeft <= 0)
						{
							throw;
						}
						Thread.Sleep(250);
					}
				}
				this.isOpen = true;
			}
		}
	}

	public void Close()
	{
		lock (this)
		{
			if (!this.isOpen)
			{
				return;
			}
			// The finally marks the client closed and releases the connection even when the
			// closing command fails; that failure still reaches the caller.
			try
			{
				this.Transmit(StringResolver.GetString(-378136151), null);
			}
			finally
			{
				this.isOpen = false;
				this.connection.Close();
				this.connection = null;
			}
		}
	}

	public bool IsOpen()
	{
		bool result;
		lock (this)
		{
			result = this.isOpen;
		}
		return result;
	}

	private DataType[] Transmit(string command, DataType[] arguments)
	{
		lock (this.transmitLock)
		{
			if (arguments == null)
			{
				arguments = new DataType[0];
			}
			List<DataType> list = new List<DataType>
			{
				new Utf8StringDataType(command)
			};
			list.AddRange(arguments);
			Message request = new Message(list, -1);
			// Request packets are built with the same 16384 figure passed to OpenFile, and each
			// packet is written separately.
			ChannelPacketList requestPackets = new ChannelPacketList(16384);
			requestPackets.AddMessage(request, ChannelPacketList.GetNextMsgIdClientSide());
			foreach (ChannelPacket channelPacket in requestPackets)
			{
				this.connection.WriteMessage(channelPacket.ToByte(), 1000);
			}
			ChannelPacketList receivedPackets = new ChannelPacketList(16384);
			// Reading goes on until a complete packet sequence exists; that sequence is removed
			// and its first packet's type decides the outcome. Type -3 is a server error carrying
			// exactly one value, -2 is the normal reply, and any other type is a protocol error.
			for (;;)
			{
				byte[] data = this.connection.ReadMessage(-1);
				receivedPackets.Add(new ChannelPacket(data, data.Length));
				ChannelPacketList sequence = receivedPackets.FindFirstCompleteSequence();
				if (sequence != null)
				{
					receivedPackets.Remove(sequence);
					short type = sequence[0].Type;
					if (type == -3)
					{
						Message message = new Message(sequence.GetData(), 0, -3);
						if (message.Content.Count != 1)
						{
							throw new SignificantTransportProtocolException(string.Format(StringResolver.GetString(-378136134), message.Content.Count));
						}
						throw new TransportClient.ServerErrorException(message.Content[0].GetValue().ToString());
					}
					if (type == -2)
					{
						return new Message(sequence.GetData(), 0, -2).Content.ToArray();
					}
					throw new SignificantTransportProtocolException(string.Format(StringResolver.GetString(-378136452), type));
				}
			}
		}
	}

	private DataType[] SendCommand(string command, DataType[] arguments)
	{
		DataType[] result;
		// Holding this lock during Transmit keeps Close from closing the connection in the middle
		// of an exchange.
		lock (this)
		{
			if (!this.isOpen)
			{
				throw new ApplicationException(StringResolver.GetString(-378136575));
			}
			result = this.Transmit(command, arguments);
		}
		return result;
	}

	public void Ping()
	{
		this.SendCommand(StringResolver.GetString(-378136557), null);
	}

	public void SendSignTask(SignTaskDescription task)
	{
		// Arguments go in a fixed order the receiving side reads positionally: a number taken from
		// the current time, the binding XML, the certificate bytes, the licence flag, the signing
		// area's X, Y, width and height, and the background image.
		this.SendCommand(StringResolver.GetString(-378136516), new DataType[]
		{
			new SignedInt32DataType((int)DateTime.Now.Ticks),
			new Utf8StringDataType(task.BindingXml),
			new ByteArrayDataType(task.BiometricEncryptionCertificate),
			new BoolDataType(task.IsLicensed),
			new SignedInt32DataType(task.SigningAreaInPixelsFromUpperLeft.X),
			new SignedInt32DataType(task.SigningAreaInPixelsFromUpperLeft.Y),
			new SignedInt32DataType(task.SigningAreaInPixelsFromUpperLeft.Width),
			new SignedInt32DataType(task.SigningAreaInPixelsFromUpperLeft.Height),
			new ByteArrayDataType(task.SigningBackgroundImage)
		});
	}

	public KeyValuePair<bool, SignatureSessionHandler.SignatureCaptureResult> ReceiveSignatureResult()
	{
		DataType[] values = this.SendCommand(StringResolver.GetString(-378136372), null);
		// A true first value gives (true, null), and fewer than two values gives (false, null).
		// Otherwise the reply is read as the title, the signature bytes, and three pairs of
		// doubles narrowed to float for device size, signature size and position in centimetres.
		bool statusFlag = (bool)values[0].GetValue();
		if (statusFlag)
		{
			return new KeyValuePair<bool, SignatureSessionHandler.SignatureCaptureResult>(true, null);
		}
		if (values.Length < 2)
		{
			return new KeyValuePair<bool, SignatureSessionHandler.SignatureCaptureResult>(false, null);
		}
		bool key = false;
		return new KeyValuePair<bool, SignatureSessionHandler.SignatureCaptureResult>(key, new SignatureSessionHandler.SignatureCaptureResult
		{
			Title = (string)values[1].GetValue(),
			SignatureData = (byte[])values[2].GetValue(),
			RealSize = new SignatureRealSize
			{
				MetricUnit = MetricUnits.Centimeters,
				DevicePhysicalSize = new System.Drawing.SizeF((float)((double)values[3].GetValue()), (float)((double)values[4].GetValue())),
				PhysicalSize = new System.Drawing.SizeF((float)((double)values[5].GetValue()), (float)((double)values[6].GetValue())),
				PhysicalPosition = new System.Drawing.PointF((float)((double)values[7].GetValue()), (float)((double)values[8].GetValue()))
			}
		});
	}

	public SignTaskHandler.TaskStatusInfo ReceiveStatus()
	{
		// The reply is read positionally as a success flag, a value text and a message text.
		DataType[] values = this.SendCommand(StringResolver.GetString(-378136360), null);
		SignTaskHandler.TaskStatusInfo taskStatusInfo = new SignTaskHandler.TaskStatusInfo();
		taskStatusInfo.SetSuccess((bool)values[0].GetValue());
		taskStatusInfo.SetValue((string)values[1].GetValue());
		taskStatusInfo.SetMessage((string)values[2].GetValue());
		return taskStatusInfo;
	}

	private bool isOpen = false;

	private readonly object transmitLock = new object();

	private PipeConnection connection = null;

	public sealed class ServerErrorException : ApplicationException
	{
		/// <summary>
		/// The server's text follows a fixed prefix on a new line.
		/// </summary>
		public ServerErrorException(string message) : base(StringResolver.GetString(-378136183) + Environment.NewLine + message)
		{
		}
	}
}
