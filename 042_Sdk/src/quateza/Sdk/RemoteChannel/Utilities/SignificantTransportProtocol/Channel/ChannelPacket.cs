/*
 * Represents one frame of a message that may be split across several packets: a 14-byte header
 * holding message id, packet count, sequence number and a 16-bit type, followed by a payload
 * capped at MaxSize minus the header. One constructor builds an empty packet for sending, whose
 * header is filled through the property setters and whose payload is set with SetData. The other
 * parses received bytes, taking the first 14 bytes as header and the rest, up to dataLength, as
 * payload. ToByte joins header and payload back into wire form.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel
{
   public class ChannelPacket
   {
      /// <summary>
      /// 4 + 4 + 4 + 2 header bytes; a packet can never be smaller than its header.
      /// </summary>
      public const int Minsize = 14;

      // MaxSize = 4 byte MsgId + 4 Byte NrOfPackages + 4 Byte PackageSequence Number + 2 Byte Type
      private int MaxPacketSize;

      /// <summary>
      /// Header layout: MsgId at offset 0, NrOfPackets at 4, PacketSequenceNr at 8, Type at 12;
      /// getters read with BitConverter, setters write through BinaryWriter.
      /// </summary>
      private byte[] _rawHeader;

      /// <summary>
      /// Stays null in a packet built from a size until SetData is called; Size and ToByte account
      /// for that.
      /// </summary>
      private byte[] _data;

      public ChannelPacket(int maxSize)
      {
         if (maxSize < Minsize)
         {
            throw new ArgumentException(String.Format("The maximum packet size has to be at least {0}.", Minsize), "maxSize");
         }

         SetRawHeader(new byte[Minsize]);
         SetMaxSize(maxSize);
      }


      /// <summary>
      /// MaxSize becomes dataLength, so the payload takes exactly dataLength minus 14 bytes; for
      /// example a 100-byte array with dataLength 50 yields a 36-byte payload from bytes 14 to 49,
      /// and the remaining bytes are ignored.
      /// </summary>
      public ChannelPacket(byte[] data, int dataLength)
      {
         if (data == null)
         {
            throw new ArgumentNullException("data");
         }

         if (dataLength < Minsize)
         {
            throw new ArgumentException(String.Format("The packet has to be at least {0} long.", Minsize), "dataLength");
         }

         if (dataLength > data.Length)
         {
            throw new ArgumentException("The dataLength can't be bigger than the length of the data.", "dataLength");
         }

         // Both MaxSize and the header must be assigned before MaxDataSize is read to size the
         // payload array.
         SetMaxSize(dataLength);

         SetRawHeader(new byte[Minsize]);
         Array.Copy(data, 0, GetRawHeader(), 0, GetRawHeader().Length);

         SetDataInternal( new byte[MaxDataSize] );
         // With dataLength exactly 14 the payload is an empty array and nothing is copied.
         if (Data.Length > 0)
         {
            Array.Copy(data, GetRawHeader().Length, Data, 0, Data.Length);
         }
      }


      public int MaxSize => MaxPacketSize;

      private void SetMaxSize(int newSize)
      {
         MaxPacketSize = newSize;
      }

      /// <summary>
      /// For example, maxSize 1024 leaves 1010 payload bytes.
      /// </summary>
      public int MaxDataSize => MaxSize - GetRawHeader().Length;

      public int MsgId
      {
         get
         {
            return BitConverter.ToInt32(GetRawHeader(), 0);
         }
         set
         {
            // BinaryWriter emits the int as 4 bytes, which overwrite header bytes 0 to 3;
            // ms.Length is 4.
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
               bw.Write(value);
               var tmpData = ms.ToArray();
               Array.Copy(tmpData, 0, GetRawHeader(), 0, ms.Length);
            }
         }
      }

      public int NrOfPackets
      {
         get
         {
            return BitConverter.ToInt32(GetRawHeader(), 4);
         }
         set
         {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
               bw.Write(value);
               byte[] tmpData = ms.ToArray();
               Array.Copy(tmpData, 0, GetRawHeader(), 4, ms.Length);
            }
         }
      }

      public int PacketSequenceNr
      {
         get
         {
            return BitConverter.ToInt32(GetRawHeader(), 8);
         }
         set
         {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
               bw.Write(value);
               byte[] tmpData = ms.ToArray();
               Array.Copy(tmpData, 0, GetRawHeader(), 8, ms.Length);
            }
         }
      }

      public short Type
      {
         get
         {
            return BitConverter.ToInt16(GetRawHeader(), 12);
         }
         set
         {
            // A short serializes to 2 bytes, filling header bytes 12 and 13.
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
               bw.Write(value);
               byte[] tmpData = ms.ToArray();
               Array.Copy(tmpData, 0, GetRawHeader(), 12, ms.Length);
            }
         }
      }

      private byte[] GetRawHeader()
      {
         return _rawHeader;
      }

      private void SetRawHeader(byte[] value)
      {
         _rawHeader = value;
      }

      public byte[] Data => _data;

      private void SetDataInternal(byte[] value)
      {
         _data = value;
      }

      public int Size
      {
         get
         {
            // A fresh packet with no payload reports 14.
            return GetRawHeader().Length + ((Data != null) ? Data.Length : 0);
         }
      }

      public void SetData(byte[] data)
      {
         // The array is stored as given, not copied; a null argument throws NullReferenceException
         // on the length check.
         if (data.Length > MaxDataSize)
         {
            throw new ArgumentException($"When setting data the data attribute can't be bigger than the maximum data length .");
         }

         SetDataInternal(data);
      }

      public byte[] ToByte()
      {
         // The result has the header in the first 14 bytes and the payload after it, the layout
         // the parsing constructor expects.
         var rawData = new byte[Size];

         Array.Copy(GetRawHeader(), 0, rawData, 0, GetRawHeader().Length);
         if (Data != null)
         {
            Array.Copy(Data, 0, rawData, GetRawHeader().Length, Data.Length);
         }

         return rawData;
      }

      public String GetRawHeaderB64()
      {
         return Convert.ToBase64String(GetRawHeader());
      }

      /// <summary>
      /// Produces a diagnostic string with the payload length and the Base64 SHA-1 digest, or a
      /// fixed marker when there is no payload.
      /// </summary>
      public String GetDataHash(SHA1Managed sha1)
      {
         if (Data == null || Data.Length == 0)
         {
            return "<length 0 data>";
         }

         String datapayload = $"buffer length B64 encoded = ({Data.Length}) {Convert.ToBase64String(sha1.ComputeHash(Data))}";
         return datapayload;
      }
   }
}
