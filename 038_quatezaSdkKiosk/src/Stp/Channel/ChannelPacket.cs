/*
 * Moves messages over a channel as packets. A message is encoded into a type-tagged little-endian
 * byte layout, cut into chunks that each get a 14-byte header (message id, packet count, sequence
 * number, type), and sent. On receipt, packets are collected, de-duplicated, checked for
 * completeness, sorted and joined back into one byte array. Decoding goes through the
 * SerializableObject constructor, which checks the 2-byte type tag and calls the subclass's
 * InitWithBytes; Message then walks its elements by each one's OriginalLength. Message ids come
 * from one static counter shared under a lock. A trace/console logger and a task record that
 * flattens itself into a value list sit alongside.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Security.Cryptography;
namespace quateza.Sdk.Kiosk.Stp.Channel
{
	public class ChannelPacket
	{
		/// <summary>
		/// Header length in bytes: MsgId at 0-3, NrOfPackets at 4-7, PacketSequenceNr at 8-11 and
		/// Type at 12-13. The constructors hard-code the same 14.
		/// </summary>
		public const int Minsize = 14;

		/// <summary>
		/// Upper bound for header plus payload. For a received packet it is exactly the received
		/// length.
		/// </summary>
		private int maxSize;

		private byte[] header;

		private byte[] payload;

		public int MaxSize
		{
			get
			{
				return this.maxSize;
			}
		}

		/// <summary>
		/// Payload room left after the header, e.g. MaxSize 1024 gives 1010 bytes per packet.
		/// </summary>
		public int MaxDataSize
		{
			get
			{
				return this.MaxSize - this.GetHeader().Length;
			}
		}

		/// <summary>
		/// Each header field is read with BitConverter in host byte order but written through
		/// BinaryWriter, which always writes little-endian, so a value reads back unchanged only on
		/// little-endian hosts. The setter overwrites just its own four bytes in place.
		/// </summary>
		public int MsgId
		{
			get
			{
				return BitConverter.ToInt32(this.GetHeader(), 0);
			}
			set
			{
				using (MemoryStream stream = new MemoryStream())
				{
					using (BinaryWriter writer = new BinaryWriter(stream))
					{
						writer.Write(value);
						Array.Copy(stream.ToArray(), 0L, this.GetHeader(), 0L, stream.Length);
					}
				}
			}
		}

		/// <summary>
		/// Total packets for this message id; IsSequenceComplete uses it to size its array of
		/// received flags.
		/// </summary>
		public int NrOfPackets
		{
			get
			{
				return BitConverter.ToInt32(this.GetHeader(), 4);
			}
			set
			{
				using (MemoryStream stream = new MemoryStream())
				{
					using (BinaryWriter writer = new BinaryWriter(stream))
					{
						writer.Write(value);
						Array.Copy(stream.ToArray(), 0L, this.GetHeader(), 4L, stream.Length);
					}
				}
			}
		}

		/// <summary>
		/// Zero-based index of this packet within its message; GetData sorts by it before joining
		/// payloads.
		/// </summary>
		public int PacketSequenceNr
		{
			get
			{
				return BitConverter.ToInt32(this.GetHeader(), 8);
			}
			set
			{
				using (MemoryStream stream = new MemoryStream())
				{
					using (BinaryWriter writer = new BinaryWriter(stream))
					{
						writer.Write(value);
						Array.Copy(stream.ToArray(), 0L, this.GetHeader(), 8L, stream.Length);
					}
				}
			}
		}

		/// <summary>
		/// Two-byte field at offset 12; AddMessage fills it with the Message type id.
		/// </summary>
		public short Type
		{
			get
			{
				return BitConverter.ToInt16(this.GetHeader(), 12);
			}
			set
			{
				using (MemoryStream stream = new MemoryStream())
				{
					using (BinaryWriter writer = new BinaryWriter(stream))
					{
						writer.Write(value);
						Array.Copy(stream.ToArray(), 0L, this.GetHeader(), 12L, stream.Length);
					}
				}
			}
		}

		/// <summary>
		/// Null for a packet built from a size until SetData is called; Size and ToByte treat null
		/// as empty.
		/// </summary>
		public byte[] Data
		{
			get
			{
				return this.payload;
			}
		}

		public int Size
		{
			get
			{
				// Header length plus actual payload length, which can be less than MaxSize for the
				// last chunk of a message.
				return this.GetHeader().Length + ((this.Data == null) ? 0 : this.Data.Length);
			}
		}

		private void SetMaxSize(int value)
		{
			this.maxSize = value;
		}

		private byte[] GetHeader()
		{
			return this.header;
		}

		private void SetHeader(byte[] value)
		{
			this.header = value;
		}

		private void SetPayload(byte[] value)
		{
			this.payload = value;
		}

		/// <summary>
		/// Builds an empty outgoing packet with a zeroed header; the payload stays null until
		/// SetData.
		/// </summary>
		public ChannelPacket(int maxSize)
		{
			if (maxSize < 14)
			{
				throw new ArgumentException(string.Format("Max package size can't be smaller than {0}.", 14), "maxSize");
			}
			this.SetHeader(new byte[14]);
			this.SetMaxSize(maxSize);
		}

		/// <summary>
		/// Parses a received packet from the first dataLength bytes of data. The first 14 bytes
		/// become the header and the rest become the payload, because MaxSize is set to dataLength
		/// before MaxDataSize is read. Example: dataLength 20 gives a 6-byte payload copied from
		/// offset 14, while dataLength 14 gives an empty payload and skips the copy. Bytes past
		/// dataLength are ignored.
		/// </summary>
		public ChannelPacket(byte[] data, int dataLength)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			if (dataLength < 14)
			{
				throw new ArgumentException(string.Format("Data bytes can't be smaller than {0}. Length: {1}, Data: {2}.", 14, dataLength, Convert.ToBase64String(data)), "data");
			}
			if (dataLength > data.Length)
			{
				throw new ArgumentException("Data length can't be greater than byte array size.", "dataLength");
			}
			this.SetMaxSize(dataLength);
			this.SetHeader(new byte[14]);
			Array.Copy(data, 0, this.GetHeader(), 0, this.GetHeader().Length);
			this.SetPayload(new byte[this.MaxDataSize]);
			if (this.Data.Length != 0)
			{
				Array.Copy(data, this.GetHeader().Length, this.Data, 0, this.Data.Length);
			}
		}

		/// <summary>
		/// Keeps the given array itself as payload, not a copy, after checking that it fits in
		/// MaxSize minus the header.
		/// </summary>
		public void SetData(byte[] data)
		{
			if (data.Length > this.MaxDataSize)
			{
				throw new ArgumentException("Data length can't be greater than max data size.");
			}
			this.SetPayload(data);
		}

		/// <summary>
		/// Wire form: header bytes followed by the payload, Size bytes in total.
		/// </summary>
		public byte[] ToByte()
		{
			byte[] array = new byte[this.Size];
			Array.Copy(this.GetHeader(), 0, array, 0, this.GetHeader().Length);
			if (this.Data != null)
			{
				Array.Copy(this.Data, 0, array, this.GetHeader().Length, this.Data.Length);
			}
			return array;
		}

		/// <summary>
		/// Base64 of the 14 raw header bytes as they are stored.
		/// </summary>
		public string GetRawHeaderB64()
		{
			return Convert.ToBase64String(this.GetHeader());
		}

		/// <summary>
		/// Returns "length:base64 of the SHA-1 of the payload", starting "6:" for a 6-byte payload,
		/// or null when there is no payload.
		/// </summary>
		public string GetDataHash(SHA1Managed sha1)
		{
			if (this.Data == null || this.Data.Length == 0)
			{
				return null;
			}
			return string.Format("{0}:{1}", this.Data.Length, Convert.ToBase64String(sha1.ComputeHash(this.Data)));
		}
	}

	/// <summary>
	/// Ordered collection of packets, used both to build outgoing messages through AddMessage and
	/// to gather incoming ones until a message can be reassembled. Its MaxSize is handed to every
	/// packet it creates.
	/// </summary>
	public class ChannelPacketList : List<ChannelPacket>
	{
		private int maxSize;

		/// <summary>
		/// Shared by all instances; counts down from int.MaxValue and is only touched under
		/// msgIdLock.
		/// </summary>
		private static int nextMsgId = int.MaxValue;

		private static readonly object msgIdLock = new object();

		public int MaxSize
		{
			get
			{
				return this.maxSize;
			}
		}

		private void SetMaxSize(int value)
		{
			this.maxSize = value;
		}

		public ChannelPacketList(int maxSize)
		{
			this.SetMaxSize(maxSize);
		}

		/// <summary>
		/// Returns the current id and steps the counter down. Once the counter reaches 0 it
		/// restarts at int.MaxValue, so issued ids stay in 1..int.MaxValue. Example: after id 1 is
		/// returned the counter hits 0, and the next call returns int.MaxValue.
		/// </summary>
		public static int GetNextMsgId()
		{
			int result;
			lock (ChannelPacketList.msgIdLock)
			{
				int id = ChannelPacketList.nextMsgId;
				ChannelPacketList.nextMsgId--;
				if (ChannelPacketList.nextMsgId <= 0)
				{
					ChannelPacketList.nextMsgId = int.MaxValue;
				}
				result = id;
			}
			return result;
		}

		/// <summary>
		/// Scans in list order and returns the first message that can be delivered. A packet whose
		/// NrOfPackets is 1 is returned alone at once; otherwise its whole message is returned when
		/// every sequence number is present. The result is a new list, and the packets stay in this
		/// one until taken out, for instance through Remove(IEnumerable). Null means no message is
		/// complete yet.
		/// </summary>
		public ChannelPacketList FindFirstCompleteSequence()
		{
			foreach (ChannelPacket current in this)
			{
				if (current.NrOfPackets == 1)
				{
					ChannelPacketList single = new ChannelPacketList(this.MaxSize);
					single.Add(current);
					return single;
				}
				if (this.IsSequenceComplete(current.MsgId))
				{
					return this.GetPacketsOfMessage(current.MsgId);
				}
			}
			return null;
		}

		/// <summary>
		/// Sorts this list in place, then concatenates payloads in that order, skipping null ones.
		/// On a list holding one message, such as the result of FindFirstCompleteSequence, this
		/// yields the message bytes in sending order.
		/// </summary>
		public byte[] GetData()
		{
			this.SortBySequenceIdx();
			int totalLength = 0;
			foreach (ChannelPacket packet in this)
			{
				if (packet.Data != null)
				{
					totalLength += packet.Data.Length;
				}
			}
			byte[] data = new byte[totalLength];
			int offset = 0;
			foreach (ChannelPacket packet in this)
			{
				if (packet.Data != null)
				{
					Array.Copy(packet.Data, 0, data, offset, packet.Data.Length);
					offset += packet.Data.Length;
				}
			}
			return data;
		}

		/// <summary>
		/// Orders by MsgId first and PacketSequenceNr second, so packets of one message end up
		/// contiguous and in sending order.
		/// </summary>
		public void SortBySequenceIdx()
		{
			base.Sort(delegate(ChannelPacket l, ChannelPacket r)
			{
				int order = l.MsgId.CompareTo(r.MsgId);
				if (order == 0)
				{
					return l.PacketSequenceNr.CompareTo(r.PacketSequenceNr);
				}
				return order;
			});
		}

		/// <summary>
		/// Copies matching packets into a new list through AddPacketIfNotContained, so a duplicated
		/// sequence number appears only once.
		/// </summary>
		private ChannelPacketList GetPacketsOfMessage(int msgId)
		{
			ChannelPacketList channelPacketList = new ChannelPacketList(this.MaxSize);
			foreach (ChannelPacket current in this)
			{
				if (current.MsgId == msgId)
				{
					channelPacketList.AddPacketIfNotContained(current);
				}
			}
			return channelPacketList;
		}

		/// <summary>
		/// Takes the packet count from the first packet with this id and sets a flag for each
		/// sequence number seen. It fails early when that count is not positive, when it exceeds
		/// the number of packets in the list, or when any sequence number falls outside 0..count-1.
		/// Duplicates just set the same flag again. Example: count 3 with sequence numbers 0 and 2
		/// leaves flag 1 unset and returns false.
		/// </summary>
		private bool IsSequenceComplete(int msgId)
		{
			int nrOfPackets = -1;
			bool[] received = null;
			foreach (ChannelPacket current in this)
			{
				if (current.MsgId == msgId)
				{
					if (nrOfPackets == -1)
					{
						nrOfPackets = current.NrOfPackets;
						if (nrOfPackets <= 0 || nrOfPackets > this.Count)
						{
							return false;
						}
						received = new bool[nrOfPackets];
					}
					if (current.PacketSequenceNr < 0 || current.PacketSequenceNr >= nrOfPackets)
					{
						return false;
					}
					received[current.PacketSequenceNr] = true;
				}
			}
			// No packet carried this id.
			if (received == null)
			{
				return false;
			}
			for (int i = 0; i < received.Length; i++)
			{
				if (!received[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Cuts input into maxDataSize pieces with a shorter last piece, e.g. 2500 bytes at 1010
		/// gives 1010, 1010 and 480.
		/// </summary>
		private static List<byte[]> SplitIntoChunks(byte[] input, int maxDataSize)
		{
			List<byte[]> list = new List<byte[]>();
			int offset = 0;
			while (offset < input.Length)
			{
				int chunkSize = maxDataSize;
				if (input.Length - offset < chunkSize)
				{
					chunkSize = input.Length - offset;
				}
				byte[] chunk = new byte[chunkSize];
				Array.Copy(input, offset, chunk, 0, chunkSize);
				offset += chunkSize;
				list.Add(chunk);
			}
			// An empty input still yields one empty chunk, so every message produces at least one
			// packet.
			if (list.Count == 0)
			{
				list.Add(new byte[0]);
			}
			return list;
		}

		/// <summary>
		/// Each chunk gets its own packet carrying the same id, packet count and type, plus its own
		/// index. A fresh packet is created after each Add because the list holds references, and
		/// reusing one object would overwrite earlier entries.
		/// </summary>
		public void AddMessage(byte[] data, short type, int msgId)
		{
			ChannelPacket channelPacket = new ChannelPacket(this.MaxSize);
			List<byte[]> list = ChannelPacketList.SplitIntoChunks(data, channelPacket.MaxDataSize);
			for (int i = 0; i < list.Count; i++)
			{
				channelPacket.MsgId = msgId;
				channelPacket.NrOfPackets = list.Count;
				channelPacket.PacketSequenceNr = i;
				channelPacket.Type = type;
				channelPacket.SetData(list[i]);
				base.Add(channelPacket);
				channelPacket = new ChannelPacket(this.MaxSize);
			}
		}

		/// <summary>
		/// Identity is MsgId plus PacketSequenceNr, so a retransmitted packet is dropped and false
		/// is returned. The scan is linear in the list length.
		/// </summary>
		public bool AddPacketIfNotContained(ChannelPacket cp)
		{
			foreach (ChannelPacket current in this)
			{
				if (cp.MsgId == current.MsgId && cp.PacketSequenceNr == current.PacketSequenceNr)
				{
					return false;
				}
			}
			base.Add(cp);
			return true;
		}

		/// <summary>
		/// Assigns a fresh id from the shared counter.
		/// </summary>
		public void AddMessage(Content.Message m)
		{
			this.AddMessage(m, ChannelPacketList.GetNextMsgId());
		}

		/// <summary>
		/// Every packet of the message carries the message's type id in its Type field.
		/// </summary>
		public void AddMessage(Content.Message m, int msgId)
		{
			byte[] data = m.ToBytes();
			this.AddMessage(data, m.GetTypeId(), msgId);
		}

		/// <summary>
		/// Removes each given packet by reference, since ChannelPacket defines no Equals override.
		/// A null sequence is ignored.
		/// </summary>
		public void Remove(IEnumerable<ChannelPacket> remove)
		{
			if (remove == null)
			{
				return;
			}
			foreach (ChannelPacket current in remove)
			{
				base.Remove(current);
			}
		}
	}
}
namespace quateza.Sdk.Kiosk.Stp.Content
{
	/// <summary>
	/// Encoded as 4 bytes: the 2-byte type id 4 followed by a 2-byte 1 or 0.
	/// </summary>
	public class BoolDataType : DataType
	{
		public static int TypeLength = 4;

		protected override int InitWithBytes(byte[] data, int startIdx)
		{
			// Only the value 1 reads as true; any other number reads as false.
			this.Value = (BitConverter.ToInt16(data, startIdx + 2) == 1);
			return BoolDataType.TypeLength;
		}

		public BoolDataType(byte[] data, int startIdx) : base(data, startIdx, TypeBool)
		{
		}

		public BoolDataType(bool value) : base(value)
		{
		}

		public override byte[] ToBytes()
		{
			MemoryStream memoryStream = new MemoryStream();
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				binaryWriter.Write((short)TypeBool);
				binaryWriter.Write((short)(((bool)this.Value) ? 1 : 0));
				return memoryStream.ToArray();
			}
		}
	}

	public class ByteArrayDataType : DataType
	{
		public const int TypeHeaderLength = 6;

		/// <summary>
		/// Layout: 2-byte type id, 4-byte length, then that many bytes. The return value, 6 plus
		/// length, is how far the reader advances.
		/// </summary>
		protected override int InitWithBytes(byte[] data, int startIdx)
		{
			int length = BitConverter.ToInt32(data, startIdx + 2);
			this.Value = new byte[length];
			try
			{
				Array.Copy(data, startIdx + TypeHeaderLength, (byte[])this.Value, 0, length);
			}
			catch (Exception ex)
			{
				// A length running past the buffer surfaces as the protocol exception, carrying
				// the buffer size, start index and declared length.
				throw new Stp.Exceptions.SignificantTransportProtocolException(string.Format("Invalid stream size '{0}' after index '{1}' for header value '{2}'.", data.Length, startIdx, length), ex);
			}
			return TypeHeaderLength + length;
		}

		public ByteArrayDataType(byte[] data, int startIdx) : base(data, startIdx, TypeByteArray)
		{
		}

		public ByteArrayDataType(byte[] value) : base(value)
		{
		}

		public override byte[] ToBytes()
		{
			MemoryStream memoryStream = new MemoryStream();
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				binaryWriter.Write((short)TypeByteArray);
				binaryWriter.Write(((byte[])this.Value).Length);
				binaryWriter.Write((byte[])this.Value);
				return memoryStream.ToArray();
			}
		}
	}

	/// <summary>
	/// Base of all tagged values. Every encoding starts with a 2-byte type id taken from the
	/// constants below, and Value holds the decoded .NET object: int, string, byte[], bool, double,
	/// sbyte, a dictionary, or null for void.
	/// </summary>
	public abstract class DataType : SerializableObject
	{
		public const byte TypeVoid = 0;

		public const byte TypeSignedInt32 = 1;

		public const byte TypeUtf8String = 2;

		public const byte TypeByteArray = 3;

		public const byte TypeBool = 4;

		public const byte TypeSignedFloat64 = 5;

		public const byte TypeZlibCompressedByteArray = 6;

		public const byte TypeSignedInt8 = 7;

		public const byte TypeDictionary = 8;

		protected object Value;

		/// <summary>
		/// Peeks at the 2-byte tag at startIdx and hands the same buffer and index to the matching
		/// subtype, whose constructor checks the tag again and decodes the rest. Only the low byte
		/// picks the case; the full 16-bit tag is then compared in SerializableObject. Compressed
		/// byte arrays and unknown tags raise the protocol exception.
		/// </summary>
		public static DataType FromBytes(byte[] data, int startIdx)
		{
			byte b = (byte)BitConverter.ToInt16(data, startIdx);
			DataType result;
			switch (b)
			{
				case TypeVoid:
					result = new VoidDataType(data, startIdx);
					return result;
				case TypeSignedInt32:
					result = new SignedInt32DataType(data, startIdx);
					return result;
				case TypeUtf8String:
					result = new Utf8StringDataType(data, startIdx);
					return result;
				case TypeByteArray:
					result = new ByteArrayDataType(data, startIdx);
					return result;
				case TypeBool:
					result = new BoolDataType(data, startIdx);
					return result;
				case TypeSignedFloat64:
					result = new SignedFloat64DataType(data, startIdx);
					return result;
				case TypeZlibCompressedByteArray:
					throw new Stp.Exceptions.SignificantTransportProtocolException("FromBytes() doesn't support zlib compression.");
				case TypeSignedInt8:
					result = new SignedInt8DataType(data, startIdx);
					return result;
				case TypeDictionary:
					result = new DictionaryDataType<DataType, DataType>(data, startIdx);
					return result;
			}
			throw new Stp.Exceptions.SignificantTransportProtocolException(string.Format("Unknown data type '{0}'.", b));
		}

		/// <summary>
		/// BinaryWriter writes little-endian regardless of host while BitConverter reads in host
		/// order, so encoding and decoding agree only on little-endian machines.
		/// </summary>
		private static void EnsureLittleEndian()
		{
			if (!BitConverter.IsLittleEndian)
			{
				throw new Stp.Exceptions.SignificantTransportProtocolException("Quateza.Stp works only correctly in little endian architectures.");
			}
		}

		protected DataType(byte[] data, int startIdx, byte expectedTypeId) : base(data, startIdx, expectedTypeId)
		{
			DataType.EnsureLittleEndian();
		}

		protected DataType(object value)
		{
			DataType.EnsureLittleEndian();
			this.Value = value;
		}

		public object GetValue()
		{
			return this.Value;
		}
	}

	/// <summary>
	/// Key and value types must both be DataType subclasses. Instances decoded through FromBytes
	/// use DataType for both.
	/// </summary>
	public class DictionaryDataType<TK, TV> : DataType where TK : Content.DataType where TV : Content.DataType
	{
		public DictionaryDataType(IDictionary<TK, TV> dict) : base(dict)
		{
		}

		public DictionaryDataType(byte[] data, int startIdx) : base(data, startIdx, TypeDictionary)
		{
		}

		/// <summary>
		/// Layout after the 2-byte tag: a 4-byte entry count, then for each entry a 4-byte key
		/// length, the key's own tagged encoding, a 4-byte value length and the value's tagged
		/// encoding. offset starts at 2, so the returned length includes the tag. Example: one
		/// entry with an int32 key (6 bytes) and a bool value (4 bytes) gives 2+4+4+6+4+4 = 24.
		/// Read errors, wrong element types and duplicate keys all surface as the protocol
		/// exception.
		/// </summary>
		protected override int InitWithBytes(byte[] data, int startIdx)
		{
			int offset = 2;
			Dictionary<TK, TV> dictionary = new Dictionary<TK, TV>();
			int count = BitConverter.ToInt32(data, startIdx + offset);
			offset += 4;
			try
			{
				for (int i = 0; i < count; i++)
				{
					int keyLength = BitConverter.ToInt32(data, startIdx + offset);
					offset += 4;
					byte[] keyBytes = new byte[keyLength];
					Array.Copy(data, startIdx + offset, keyBytes, 0, keyLength);
					// Each key and value is decoded from its own copied buffer starting at index
					// 0, so its tag check happens inside FromBytes.
					TK key = (TK)DataType.FromBytes(keyBytes, 0);
					offset += keyLength;
					int valueLength = BitConverter.ToInt32(data, startIdx + offset);
					offset += 4;
					byte[] valueBytes = new byte[valueLength];
					Array.Copy(data, startIdx + offset, valueBytes, 0, valueLength);
					TV value = (TV)DataType.FromBytes(valueBytes, 0);
					offset += valueLength;
					dictionary.Add(key, value);
				}
			}
			catch (Exception ex)
			{
				throw new Stp.Exceptions.SignificantTransportProtocolException(string.Format("Invalid stream size '{0}' after index '{1}' for header value '{2}'.", data.Length, startIdx, offset), ex);
			}
			this.Value = dictionary;
			return offset;
		}

		/// <summary>
		/// Writes the same layout that InitWithBytes reads. A Value that is null or not an
		/// IDictionary&lt;TK, TV&gt; is written as zero entries.
		/// </summary>
		public override byte[] ToBytes()
		{
			MemoryStream memoryStream = new MemoryStream();
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				IDictionary<TK, TV> dictionary = this.Value as IDictionary<TK, TV>;
				binaryWriter.Write((short)TypeDictionary);
				binaryWriter.Write((dictionary != null) ? dictionary.Count : 0);
				if (dictionary != null && dictionary.Count > 0)
				{
					foreach (KeyValuePair<TK, TV> current in dictionary)
					{
						byte[] keyBytes = current.Key.ToBytes();
						binaryWriter.Write(keyBytes.Length);
						binaryWriter.Write(keyBytes);
						byte[] valueBytes = current.Value.ToBytes();
						binaryWriter.Write(valueBytes.Length);
						binaryWriter.Write(valueBytes);
					}
				}
				return memoryStream.ToArray();
			}
		}
	}

	/// <summary>
	/// Top-level payload of one channel message: a 2-byte type id, a 4-byte element count and the
	/// elements' tagged encodings back to back. The negative constants below are message type ids.
	/// </summary>
	public class Message : SerializableObject
	{
		public const int TypeHeaderLength = 6;

		public const short MessageMethod = -1;

		public const short MessageMethodResult = -2;

		public const short MessageException = -3;

		public const short MessageEvent = -4;

		public const short MessageHandshake = -5;

		private readonly short typeId;

		/// <summary>
		/// Initialised before the base constructor runs. This matters because the decoding
		/// constructor fills it from InitWithBytes, which is called inside that base constructor.
		/// </summary>
		private readonly List<DataType> content = new List<DataType>();

		public List<DataType> Content
		{
			get
			{
				return this.content;
			}
		}

		public short GetTypeId()
		{
			return this.typeId;
		}

		/// <summary>
		/// Reads the element count, then decodes elements one after another, moving idx by each
		/// element's OriginalLength. The result is the total bytes consumed, including the 6-byte
		/// header. A failure in any element is wrapped with its position and the buffer size, then
		/// wrapped again as a general parse error.
		/// </summary>
		protected override int InitWithBytes(byte[] input, int startIdx)
		{
			int result;
			try
			{
				int count = BitConverter.ToInt32(input, startIdx + 2);
				int idx = startIdx + TypeHeaderLength;
				for (int i = 0; i < count; i++)
				{
					DataType dataType;
					try
					{
						dataType = DataType.FromBytes(input, idx);
					}
					catch (Exception ex)
					{
						throw new Stp.Exceptions.SignificantTransportProtocolMessageParseException(string.Format("Error parsing data structure element {0}. Idx: {1}, Size: {2}, startIdx: {3}, typeElementCount: {4}.", new object[]
						{
							this.content.Count + 1,
							idx,
							input.Length,
							startIdx,
							count
						}), ex);
					}
					idx += dataType.OriginalLength;
					this.content.Add(dataType);
				}
				result = idx - startIdx;
			}
			catch (Exception ex)
			{
				throw new Stp.Exceptions.SignificantTransportProtocolMessageParseException("Error parsing message data structure.", ex);
			}
			return result;
		}

		/// <summary>
		/// All elements are encoded before the header is written. typeId is a short, so the header
		/// is 2 + 4 bytes.
		/// </summary>
		public override byte[] ToBytes()
		{
			List<byte[]> list = new List<byte[]>();
			foreach (DataType current in this.content)
			{
				byte[] bytes = current.ToBytes();
				list.Add(bytes);
			}
			MemoryStream memoryStream = new MemoryStream();
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				binaryWriter.Write(this.typeId);
				binaryWriter.Write(this.content.Count);
				foreach (byte[] bytes in list)
				{
					binaryWriter.Write(bytes);
				}
				return memoryStream.ToArray();
			}
		}

		/// <summary>
		/// The caller supplies the expected type id. The base constructor throws ArgumentException
		/// if the buffer's first two bytes differ, before typeId is set here.
		/// </summary>
		public Message(byte[] data, int startIdx, short expectedTypeId) : base(data, startIdx, expectedTypeId)
		{
			this.typeId = expectedTypeId;
		}

		/// <summary>
		/// Copies the given elements into a new list, replacing the initial empty one.
		/// </summary>
		public Message(IEnumerable<DataType> content, short typeId)
		{
			this.content = new List<DataType>(content);
			this.typeId = typeId;
		}
	}

	/// <summary>
	/// Common decode contract: the decoding constructor validates the tag and records how many
	/// bytes InitWithBytes consumed, and ToBytes produces the encoding.
	/// </summary>
	public abstract class SerializableObject
	{
		/// <summary>
		/// Bytes consumed when the object was decoded; stays 0 for objects built from values.
		/// </summary>
		private int originalLength;

		public int OriginalLength
		{
			get
			{
				return this.originalLength;
			}
		}

		private void SetOriginalLength(int value)
		{
			this.originalLength = value;
		}

		protected abstract int InitWithBytes(byte[] data, int startIdx);

		public abstract byte[] ToBytes();

		/// <summary>
		/// InitWithBytes is virtual and is called here, before any subclass constructor body runs,
		/// so overrides can rely only on field initialisers, not on state assigned in constructors.
		/// </summary>
		protected SerializableObject(byte[] data, int startIdx, short expectedTypeId)
		{
			short typeId = BitConverter.ToInt16(data, startIdx);
			if ((int)typeId != (int)expectedTypeId)
			{
				throw new ArgumentException(string.Format("Unexcepted type '{0}' expected '{1}'.", typeId, expectedTypeId));
			}
			this.SetOriginalLength(this.InitWithBytes(data, startIdx));
		}

		protected SerializableObject()
		{
		}

		/// <summary>
		/// Measures the size by encoding the whole object, so it costs as much as a full ToBytes
		/// call.
		/// </summary>
		public int GetByteLength()
		{
			long length = (long)this.ToBytes().Length;
			if (length > int.MaxValue)
			{
				throw new Stp.Exceptions.SignificantTransportProtocolException(string.Format("Value size '{0}' too big, max allowed '{1}'.", length, int.MaxValue));
			}
			return (int)length;
		}
	}

	public class SignedFloat64DataType : DataType
	{
		/// <summary>
		/// 2-byte tag plus an 8-byte IEEE double.
		/// </summary>
		public static int TypeLength = 10;

		protected override int InitWithBytes(byte[] data, int startIdx)
		{
			this.Value = BitConverter.ToDouble(data, startIdx + 2);
			return SignedFloat64DataType.TypeLength;
		}

		public SignedFloat64DataType(byte[] data, int startIdx) : base(data, startIdx, TypeSignedFloat64)
		{
		}

		public SignedFloat64DataType(double value) : base(value)
		{
		}

		public override byte[] ToBytes()
		{
			MemoryStream memoryStream = new MemoryStream();
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				binaryWriter.Write((short)TypeSignedFloat64);
				binaryWriter.Write(BitConverter.GetBytes((double)this.Value));
				return memoryStream.ToArray();
			}
		}
	}

	public class SignedInt32DataType : DataType
	{
		/// <summary>
		/// 2-byte tag plus a 4-byte integer.
		/// </summary>
		public static int TypeLength = 6;

		protected override int InitWithBytes(byte[] data, int startIdx)
		{
			this.Value = BitConverter.ToInt32(data, startIdx + 2);
			return SignedInt32DataType.TypeLength;
		}

		public SignedInt32DataType(byte[] data, int startIdx) : base(data, startIdx, TypeSignedInt32)
		{
		}

		public SignedInt32DataType(int value) : base(value)
		{
		}

		public override byte[] ToBytes()
		{
			MemoryStream memoryStream = new MemoryStream();
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				binaryWriter.Write((short)TypeSignedInt32);
				binaryWriter.Write(BitConverter.GetBytes((int)this.Value));
				return memoryStream.ToArray();
			}
		}
	}

	public class SignedInt8DataType : DataType
	{
		/// <summary>
		/// 2-byte tag plus one signed byte.
		/// </summary>
		public static int TypeLength = 3;

		protected override int InitWithBytes(byte[] data, int startIdx)
		{
			this.Value = (sbyte)data[startIdx + 2];
			return SignedInt8DataType.TypeLength;
		}

		public SignedInt8DataType(byte[] data, int startIdx) : base(data, startIdx, TypeSignedInt8)
		{
		}

		public SignedInt8DataType(sbyte value) : base(value)
		{
		}

		public override byte[] ToBytes()
		{
			MemoryStream memoryStream = new MemoryStream();
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				binaryWriter.Write((short)TypeSignedInt8);
				binaryWriter.Write((sbyte)this.Value);
				return memoryStream.ToArray();
			}
		}
	}

	public class Utf8StringDataType : DataType
	{
		/// <summary>
		/// Separates list entries packed into one string value.
		/// </summary>
		public const string ListEntrySeparator = "#%#";

		public const int TypeHeaderLength = 6;

		/// <summary>
		/// The 4-byte length counts UTF-8 bytes, not characters; for example "é" is stored with
		/// length 2.
		/// </summary>
		protected override int InitWithBytes(byte[] data, int startIdx)
		{
			int length = BitConverter.ToInt32(data, startIdx + 2);
			this.Value = Encoding.UTF8.GetString(data, startIdx + TypeHeaderLength, length);
			return TypeHeaderLength + length;
		}

		/// <summary>
		/// Joins entries with the separator, e.g. ["a", "b"] becomes "a#%#b". A null list gives
		/// null rather than an empty value.
		/// </summary>
		public static Utf8StringDataType FromList(List<string> value)
		{
			if (value == null)
			{
				return null;
			}
			StringBuilder stringBuilder = new StringBuilder();
			foreach (string current in value)
			{
				if (stringBuilder.Length > 0)
				{
					stringBuilder.Append("#%#");
				}
				stringBuilder.Append(current);
			}
			return new Utf8StringDataType(stringBuilder.ToString());
		}

		/// <summary>
		/// Splits on the separator. A null or empty value gives an empty list rather than a list
		/// with one empty entry.
		/// </summary>
		public List<string> ToList()
		{
			if (string.IsNullOrEmpty((string)this.Value))
			{
				return new List<string>();
			}
			return ((string)this.Value).Split(new string[]
			{
				"#%#"
			}, StringSplitOptions.None).ToList<string>();
		}

		public Utf8StringDataType(byte[] data, int startIdx) : base(data, startIdx, TypeUtf8String)
		{
		}

		public Utf8StringDataType(string value) : base(value)
		{
		}

		public override byte[] ToBytes()
		{
			byte[] bytes = Encoding.UTF8.GetBytes((string)this.Value);
			MemoryStream memoryStream = new MemoryStream();
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				binaryWriter.Write((short)TypeUtf8String);
				binaryWriter.Write(bytes.Length);
				binaryWriter.Write(bytes);
				return memoryStream.ToArray();
			}
		}
	}

	public class VoidDataType : DataType
	{
		/// <summary>
		/// A void value is only its 2-byte tag.
		/// </summary>
		public static int TypeLength = 2;

		protected override int InitWithBytes(byte[] data, int startIdx)
		{
			return VoidDataType.TypeLength;
		}

		public VoidDataType() : base(null)
		{
		}

		public VoidDataType(byte[] data, int startIdx) : base(data, startIdx, TypeVoid)
		{
		}

		public override byte[] ToBytes()
		{
			MemoryStream memoryStream = new MemoryStream();
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				binaryWriter.Write((short)TypeVoid);
				return memoryStream.ToArray();
			}
		}
	}
}
namespace quateza.Sdk.Kiosk
{
	/// <summary>
	/// Writes one formatted line to System.Diagnostics.Trace, the console or both, as the two
	/// static switches allow; both are off by default.
	/// </summary>
	public static class TraceLog
	{
		public const string LogName = "Kiosk";

		public static bool EnableTraceLog;

		public static bool EnableConsoleLog;

		public static void Log(string component, string severity, string message)
		{
			TraceLog.Log(component, severity, message, null);
		}

		/// <summary>
		/// Builds "[Kiosk component] severity message" with null parts as empty text and, when an
		/// exception is given, adds its full ToString on the next line. Nothing is formatted when
		/// both outputs are off.
		/// </summary>
		public static void Log(string component, string severity, string message, Exception ex)
		{
			if (TraceLog.EnableTraceLog || TraceLog.EnableConsoleLog)
			{
				string line = string.Concat(new string[]
				{
					"[Kiosk ",
					component ?? string.Empty,
					"] ",
					severity ?? string.Empty,
					" ",
					message ?? string.Empty
				});
				if (ex != null)
				{
					line = string.Format("{0}{1}{2}", line, Environment.NewLine, ex);
				}
				if (TraceLog.EnableTraceLog)
				{
					Trace.WriteLine(line);
				}
				if (TraceLog.EnableConsoleLog)
				{
					Console.WriteLine(line);
				}
			}
		}
	}
	/// <summary>
	/// Flattens a task into five consecutive value entries and reads them back in the same order.
	/// </summary>
	public class WorkstepTask : Serialization.SerializableKioskObject
	{
		private string id;

		private bool completed;

		private bool enabled;

		private bool required;

		private string type;

		public string Id
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}

		/// <summary>
		/// Returns the completion status of a task.
		/// </summary>
		public bool Completed
		{
			get
			{
				return this.completed;
			}
			set
			{
				this.completed = value;
			}
		}

		/// <summary>
		/// Returns whether a task is currently enabled or not.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				this.enabled = value;
			}
		}

		/// <summary>
		/// Returns whether a task is required to be completed.
		/// </summary>
		public bool Required
		{
			get
			{
				return this.required;
			}
			set
			{
				this.required = value;
			}
		}

		/// <summary>
		/// Returns the defined task type.
		/// </summary>
		public string Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		/// <summary>
		/// The order is Id, Completed, Enabled, Required, Type, and DeserializeFrom depends on it.
		/// A null Id is sent as an empty string.
		/// </summary>
		public override void SerializeTo(List<Stp.Content.DataType> dataTypeList)
		{
			dataTypeList.Add(new Stp.Content.Utf8StringDataType(this.Id ?? string.Empty));
			dataTypeList.Add(new Stp.Content.BoolDataType(this.Completed));
			dataTypeList.Add(new Stp.Content.BoolDataType(this.Enabled));
			dataTypeList.Add(new Stp.Content.BoolDataType(this.Required));
			dataTypeList.Add(new Stp.Content.Utf8StringDataType(this.Type));
		}

		/// <summary>
		/// Reads the five entries starting at startIdx and returns the index just past them, so
		/// several objects can be read one after another from one list. An entry of the wrong kind
		/// makes its cast throw InvalidCastException.
		/// </summary>
		public override int DeserializeFrom(List<Stp.Content.DataType> dataTypeList, int startIdx)
		{
			this.Id = (string)dataTypeList[startIdx].GetValue();
			this.Completed = (bool)dataTypeList[startIdx + 1].GetValue();
			this.Enabled = (bool)dataTypeList[startIdx + 2].GetValue();
			this.Required = (bool)dataTypeList[startIdx + 3].GetValue();
			this.Type = (string)dataTypeList[startIdx + 4].GetValue();
			return startIdx + 5;
		}
	}
}
