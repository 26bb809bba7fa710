using System;
using System.IO;
using System.Threading;
using quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel;
using quateza.Sdk.Utilities.NamedPipes;

namespace quateza.Sdk.RemoteChannel
{
	/// <summary>
	/// Pipe loop of the client side: the named pipe to the local virtual channel driver carries one
	/// frame each way per turn.
	/// </summary>
	public abstract partial class RemoteChannelClientSide
	{
		/// <summary>
		/// Frame sent in a turn without a packet; anything shorter than a packet header carries nothing.
		/// </summary>
		private static readonly byte[] NoPacket = new byte[1];

		/// <summary>
		/// Connects on the first turn (retrying every 250 ms while the driver has no pipe yet), then
		/// writes the next packet and reads the one of the other end. A lost pipe ends the session.
		/// </summary>
		private void LoopMethod(out bool cancel)
		{
			cancel = false;
			if (_namedPipe == null)
			{
				try
				{
					_namedPipe = SyncNamedPipe.ConnectToPipe(_pipeName, _piperBufferSize);
				}
				catch (NamedPipeMissingException)
				{
					Thread.Sleep(250);
					return;
				}
				_outgoingPacketListMaxSize = _piperBufferSize;
				Log("Named pipe connection established", null);
				RunAfterNamedPipeConnectionEstablished();
			}

			byte[] packet = GetNextPacket();
			byte[] received;
			try
			{
				_namedPipe.Write(packet.Length > 0 ? packet : NoPacket);
				received = _namedPipe.Read();
			}
			catch (Exception ex) when (ex is NamedPipeConnectionLostException || ex is IOException)
			{
				Log("Named pipe connection lost, session ends", ex);
				CleanupAfterThreadError("Session end");
				cancel = true;
				RunAfterEndSession();
				return;
			}

			if (received.Length >= ChannelPacket.Minsize)
			{
				PacketProcessing(received);
			}
			else if (packet.Length == 0)
			{
				Thread.Sleep(10);
			}
		}
	}
}
