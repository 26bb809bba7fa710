/*
 * Orders channel packets by PacketSequenceNr, returning -1, 0 or 1, so a sort using this comparer
 * puts lower sequence numbers first.
 */
using System.Collections.Generic;
using quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel;

/// <summary>
/// Orders channel packets by their sequence number.
/// </summary>
internal sealed class ChannelPacketComparer : IComparer<ChannelPacket>
{
	public int Compare(ChannelPacket first, ChannelPacket second)
	{
		if (first.PacketSequenceNr < second.PacketSequenceNr)
		{
			return -1;
		}
		if (first.PacketSequenceNr == second.PacketSequenceNr)
		{
			return 0;
		}
		return 1;
	}
}
