/*
 * Collects ChannelPackets and converts between whole byte arrays and packet sequences. When
 * sending, AddMessage splits a payload into chunks of at most MaxSize minus the 14-byte header and
 * appends one packet per chunk, all sharing id, count and type. When receiving, packets are added
 * as they arrive, AddPacketIfNotContained drops duplicates, FindFirstCompleteSequence picks out
 * the packets of the first fully arrived message, and GetData sorts and joins their payloads.
 * Static counters hand out message ids from disjoint ranges: negative for the client side,
 * positive for the server side.
 */
using System;
using System.Collections.Generic;

using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel
{
   public class ChannelPacketList : List<ChannelPacket>
   {
      /// <summary>
      /// Packet size limit handed to every packet and sub-list this list creates.
      /// </summary>
      private int MaxPacketSize;

      public ChannelPacketList(int maxSize)
      {
         SetMaxSize(maxSize);
      }

      /// <summary>
      /// Static, so all lists in the process share these counters under _msgIdGenLock.
      /// </summary>
      private static int _serverSideMsgId = int.MaxValue;
      private static int _clientSideMsgId = int.MinValue;
      private static readonly object _msgIdGenLock = new object();

      /// <summary>
      /// Gets the next MsgId on clientside communication
      /// (counting up from int.MinValue, staying below zero)
      /// </summary>
      public static int GetNextMsgIdClientSide()
      {
         lock (_msgIdGenLock)
         {
            // Yields int.MinValue, int.MinValue + 1 and so on; after returning -1 the counter
            // reaches 0 and resets, so zero and positive ids are never issued here.
            int result = _clientSideMsgId++;
            if (_clientSideMsgId >= 0)
            {
               _clientSideMsgId = int.MinValue;
            }
            return result;
         }
      }

      /// <summary>
      /// Gets the next MsgId on serverside communication
      /// (counting down from int.MaxValue, staying above zero)
      /// </summary>
      public static int GetNextMsgIdServerSide()
      {
         lock (_msgIdGenLock)
         {
            // Yields int.MaxValue, int.MaxValue - 1 and so on; after returning 1 the counter
            // reaches 0 and resets, so ids stay in 1..int.MaxValue.
            int result = _serverSideMsgId--;
            if (_serverSideMsgId <= 0)
            {
               _serverSideMsgId = int.MaxValue;
            }
            return result;
         }
      }

      public int MaxSize => MaxPacketSize;

      private void SetMaxSize(int newSize)
      {
         MaxPacketSize = newSize;
      }

      /// <summary>
      /// Checks whether this list contains a complete message
      /// (Any packet sequence with all packet sequence idx)
      /// </summary>
      /// <returns>Returns a list with the single or the reassembled ChannelPackets if possible, else null.</returns>
      public ChannelPacketList FindFirstCompleteSequence()
      {
         // Scans in list order, so the earliest-added packet of any complete message decides which
         // message is returned; the result holds the same packet objects, which can then be passed
         // to Remove.
         foreach (ChannelPacket p in this)
         {
            // A one packet message is complete by itself.
            if (p.NrOfPackets == 1)
            {
               var list = new ChannelPacketList(MaxSize);
               list.Add(p);

               return list;
            }

            // Otherwise check if the message sequence of this packet is complete
            if (IsMessageSequenceComplete(p.MsgId))
            {
               return FindMessageSequenceById(p.MsgId);
            }
         }

         return null;
      }

      public byte[] GetData()
      {
         // Sorts this list in place; all packets are concatenated, so the list should hold a
         // single message's packets.
         this.SortBySequenceIdx();

         int length = 0;
         // First pass sums payload lengths, second pass copies; for example payloads of 1010, 1010
         // and 480 bytes give a 2500-byte result.
         foreach (ChannelPacket cp in this)
         {
            if (cp.Data != null)
            {
               length += cp.Data.Length;
            }
         }

         byte[] data = new byte[length];
         int destIdx = 0;
         foreach (ChannelPacket cp in this)
         {
            if (cp.Data != null)
            {
               Array.Copy(cp.Data, 0, data, destIdx, cp.Data.Length);
               destIdx += cp.Data.Length;
            }
         }

         return data;
      }

      public void SortBySequenceIdx()
      {
         Sort(new ChannelPacketComparer());
      }

      private ChannelPacketList FindMessageSequenceById(int msgId)
      {
         var list = new ChannelPacketList(MaxSize);

         // Search Packets
         foreach (ChannelPacket scp in this)
         {
            if (scp.MsgId == msgId)
            {
               list.AddPacketIfNotContained(scp);
            }
         }

         return list;
      }

      /// <summary>
      /// The flag array is sized from the first matching packet's NrOfPackets and each packet marks
      /// its own index; with 3 expected and indexes 0 and 2 present, slot 1 stays false and the
      /// result is false. A sequence number outside 0..NrOfPackets-1 throws
      /// IndexOutOfRangeException.
      /// </summary>
      private bool IsMessageSequenceComplete(int msgId)
      {
         int max = -1;
         bool[] idx = null;

         foreach (ChannelPacket p in this)
         {
            if (p.MsgId == msgId)
            {
               if (max == -1)
               {
                  max = p.NrOfPackets;
                  idx = new bool[max];
               }

               idx[p.PacketSequenceNr] = true;
            }
         }

         // No packet with this id was found.
         if (idx == null)
         {
            return false;
         }

         // Is there a missing packet in our sequence
         for (int i = 0; i < idx.Length; i++)
         {
            if (idx[i] == false)
            {
               return false;
            }
         }

         return true;
      }

      /// <summary>
      /// For example, 2500 bytes with a 1010-byte limit give chunks of 1010, 1010 and 480.
      /// </summary>
      private static List<byte[]> SplitData(byte[] data, int maxPacketSize)
      {
         var dataTrunks = new List<byte[]>();
         int idx = 0;
         while (idx < data.Length)
         {
            int size = maxPacketSize;
            if (data.Length - idx < size)
            {
               size = data.Length - idx;
            }

            var trunk = new byte[size];
            Array.Copy(data, idx, trunk, 0, size);
            idx += size;
            dataTrunks.Add(trunk);
         }

         // Empty input still yields one empty chunk, so an empty message becomes one packet with
         // NrOfPackets 1.
         if (dataTrunks.Count == 0)
         {
            dataTrunks.Add(new byte[0]);
         }

         return dataTrunks;
      }

      public void AddMessage(byte[] data, short type, int msgId)
      {
         // create first packet
         var cp = new ChannelPacket(MaxSize);

         // split data in trunks
         List<byte[]> dataTrunks = SplitData(data, cp.MaxDataSize);

         // fill packets
         for (int idx = 0; idx < dataTrunks.Count; idx++)
         {
            cp.MsgId = msgId;
            cp.NrOfPackets = dataTrunks.Count;
            cp.PacketSequenceNr = idx;
            cp.Type = type;
            cp.SetData(dataTrunks[idx]);
            Add(cp);

            // create new packet
            cp = new ChannelPacket(MaxSize);
         }
      }

      /// <summary>
      /// A duplicate is a packet with the same MsgId and sequence number; it is not added and false
      /// is returned.
      /// </summary>
      public bool AddPacketIfNotContained(ChannelPacket cp)
      {
         foreach (ChannelPacket scp in this)
         {
            if (cp.MsgId == scp.MsgId
               && cp.PacketSequenceNr == scp.PacketSequenceNr)
            {
               return false;
            }
         }

         Add(cp);
         return true;
      }

      public void AddMessage(Message vt, int msgId)
      {
         var bytes = vt.ToBytes();

         this.AddMessage(bytes, vt.GetTypeId(), msgId);
      }

      /// <summary>
      /// Null is ignored; each item goes through List.Remove, which removes only the first match,
      /// by reference, since ChannelPacket does not override Equals.
      /// </summary>
      public void Remove(IEnumerable<ChannelPacket> remove)
      {
         if (remove == null)
         {
            return;
         }

         foreach (ChannelPacket cp in remove)
         {
            Remove(cp);
         }
      }
   }
}
