using System;
using System.IO;
using System.Security.Cryptography;

namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Channel
{
    /// <summary>
    /// Der <see cref="ChannelPacket"/> ist das eigentliche Packet, welches auf der Leitung ausgetauscht wird.
    /// 
    /// Das Headerformat:
    ///     int32: message id (on the connection)
    ///     int32: total sequence length
    ///     int32: the position in the sequence
    ///     int16: payload data type
    /// </summary>
    public class ChannelPacket
    {
        /// <summary>
        /// Das Minimum muss zumindest die Headerlänge sein, sonst würde ja das Datenteil nicht abgebildet werden können.
        /// </summary>
        public const int Minsize = 4 + 4 + 4 + 2; // msgId + sequenceLength + sequenceIdx + type

        /// <summary>
        /// Header des <see cref="ChannelPacket"/>'s.
        /// </summary>
        private byte[] rawHeader;
        /// <summary>
        /// Inhalt des <see cref="ChannelPacket"/>'s.
        /// </summary>
        private byte[] rawData;

        /// <summary>
        /// Generieren eines leeren <see cref="ChannelPacket"/>'s. Die <paramref name="maxSize"/> ist die
        /// maximal mögliche Gesamtlänge (Header + Payload).
        /// </summary>
        /// <param name="maxSize">Die <paramref name="maxSize"/> ist die maximal mögliche Gesamtlänge (Header +
        /// Payload).</param>
        public ChannelPacket(int maxSize)
        {
            // maxSize must hold the 14-byte header (4 + 4 + 4 + 2). Anything smaller would make
            // MaxDataSize negative.
            if ( maxSize < Minsize )
            {
                throw new ArgumentException(string.Format(StringResourceCache.GetCachedString(-1440465274),
                    Minsize), StringResourceCache.GetCachedString(-1440465181));
            }
            // The new header is zero-filled, so every field reads 0 until it is set. The payload
            // stays null until SetData, and Size and ToByte count a null payload as empty.
            InitRawHeader(new byte[Minsize]);
            MaxSize = maxSize;
        }

        /// <summary>
        /// Generieren eines <see cref="ChannelPacket"/>'s von empfangenen Daten.
        /// </summary>
        /// <param name="data">Daten</param>
        /// <param name="dataLength">Länge des Pakets in Bytes</param>
        public ChannelPacket(byte[] data, int dataLength)
        {
            if ( data == null )
            {
                throw new ArgumentNullException(StringResourceCache.GetCachedString(-1440465160));
            }
            if ( dataLength < Minsize )
            {
                throw new ArgumentException(string.Format(StringResourceCache.GetCachedString(-1440465163),
                    Minsize), StringResourceCache.GetCachedString(-1440465200));
            }
            if ( dataLength > data.Length )
            {
                throw new ArgumentException(StringResourceCache.GetCachedString(-1440465363),
                    StringResourceCache.GetCachedString(-1440465379));
            }
            // The received length is the whole packet, so the payload capacity is dataLength minus
            // 14. For example, 100 bytes give an 86-byte payload. Bytes in data beyond dataLength
            // are ignored.
            MaxSize = dataLength;
            InitRawHeader(new byte[Minsize]);
            // The header is copied out of data, so later writes to the receive buffer do not
            // change this packet.
            Array.Copy(data, 0, RawHeader, 0, RawHeader.Length);
            // MaxDataSize depends on both MaxSize and the header length, so it has to come after
            // the two assignments above.
            InitRawData(new byte[MaxDataSize]);
            // A packet of exactly 14 bytes leaves Data as an empty array, not null.
            if ( Data.Length > 0 )
            {
                Array.Copy(data, RawHeader.Length, Data, 0, Data.Length);
            }
        }

        /// <summary>
        /// Die maximal zulässige Größe auf der Leitung (Header + Payload).
        /// </summary>
        public int MaxSize { get; private set; }

        /// <summary>
        /// Die maximale Länge vom Payload..
        /// </summary>
        public int MaxDataSize
        {
            get { return MaxSize - RawHeader.Length; }
        }

        /// <summary>
        /// MessageId im Header
        /// </summary>
        public int MsgId
        {
            set
            {
                // BinaryWriter always writes little-endian, but the getter reads with BitConverter
                // in host order. Round trips therefore assume a little-endian host.
                using (MemoryStream ms = new MemoryStream())
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(value);
                    byte[] data = ms.ToArray();
                    // MsgId occupies header bytes 0 to 3.
                    Array.Copy(data, 0, RawHeader, 0, ms.Length);
                }
            }
            get { return BitConverter.ToInt32(RawHeader, 0); }
        }

        /// <summary>
        /// Länge der gesamten Nachricht
        /// </summary>
        public int NrOfPackets
        {
            set
            {
                using (MemoryStream ms = new MemoryStream())
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(value);
                    byte[] data = ms.ToArray();
                    // NrOfPackets occupies header bytes 4 to 7.
                    Array.Copy(data, 0, RawHeader, 4, ms.Length);
                }
            }
            get { return BitConverter.ToInt32(RawHeader, 4); }
        }

        /// <summary>
        /// Aktuelle Position in der Nachricht
        /// </summary>
        public int PacketSequenceNr
        {
            set
            {
                using (MemoryStream ms = new MemoryStream())
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(value);
                    byte[] data = ms.ToArray();
                    // PacketSequenceNr occupies header bytes 8 to 11.
                    Array.Copy(data, 0, RawHeader, 8, ms.Length);
                }
            }
            get { return BitConverter.ToInt32(RawHeader, 8); }
        }

        /// <summary>
        /// Payload Datentyp im Header
        /// </summary>
        public short Type
        {
            set
            {
                using (MemoryStream ms = new MemoryStream())
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(value);
                    byte[] data = ms.ToArray();
                    // Type occupies header bytes 12 to 13, the last two bytes of the header.
                    Array.Copy(data, 0, RawHeader, 12, ms.Length);
                }
            }
            get { return BitConverter.ToInt16(RawHeader, 12); }
        }

        /// <summary>
        /// Der Header.
        /// </summary>
        private byte[] RawHeader
        {
            get { return rawHeader; }
        }

        /// <summary>
        /// Zuweisung des Headers.
        /// </summary>
        /// <param name="rawHeader">Der Header.</param>
        private void InitRawHeader(byte[] rawHeader)
        {
            this.rawHeader = rawHeader;
        }

        /// <summary>
        /// Der Payload.
        /// </summary>
        public byte[] Data
        {
            get { return rawData; }
        }

        /// <summary>
        /// Zuweisung des Payloads.
        /// </summary>
        /// <param name="rawData">Der Payload.</param>
        private void InitRawData(byte[] rawData)
        {
            this.rawData = rawData;
        }

        /// <summary>
        /// Die aktuelle Bytelänge von Header und Payload.
        /// </summary>
        public int Size
        {
            get
            {
                int headerLength = RawHeader.Length;
                int paylaodLength = 0;
                if ( Data != null )
                {
                    paylaodLength = Data.Length;
                }
                return headerLength + paylaodLength;
            }
        }

        /// <summary>
        /// Übergabe der Payload an den <see cref="ChannelPacket"/>.
        /// </summary>
        /// <param name="data">Payload als ByteArray.</param>
        public void SetData(byte[] data)
        {
            // The payload must fit MaxDataSize. The array is stored by reference, not copied, so
            // later changes by the caller show up in the packet.
            if ( data.Length > MaxDataSize )
            {
                throw new ArgumentException(StringResourceCache.GetCachedString(-1440465302));
            }
            InitRawData(data);
        }

        /// <summary>
        /// Zurückgeben von Header und Payload.
        /// </summary>
        /// <returns>ByteArrary der Header und Payload enthält.</returns>
        public byte[] ToByte()
        {
            //Allocate array and copy raw into
            byte[] data = new byte[Size];
            // The header comes first and the payload follows. The result can be passed back to the
            // receiving constructor with its own length as dataLength.
            Array.Copy(RawHeader, 0, data, 0, RawHeader.Length);
            if ( Data != null )
            {
                Array.Copy(Data, 0, data, RawHeader.Length, Data.Length);
            }
            return data;
        }

        /// <summary>
        /// Gibt den Header als Base64 serialisierten String zurück.
        /// </summary>
        /// <returns></returns>
        public string GetRawHeaderB64()
        {
            // The 14 header bytes always encode to 20 Base64 characters.
            return Convert.ToBase64String(RawHeader);
        }

        /// <summary>
        /// Gibt einen Hash des Payloads zurück.
        /// </summary>
        /// <param name="sha1"></param>
        /// <returns></returns>
        public string GetDataHash(SHA1Managed sha1)
        {
            // An absent or empty payload returns a fixed string and is never hashed.
            if ( Data == null || Data.Length == 0 )
            {
                return StringResourceCache.GetCachedString(-1440465282);
            }

            // The format receives the payload length and the Base64 form of the 20-byte SHA-1
            // digest, which is 28 characters.
            return string.Format(StringResourceCache.GetCachedString(-1440465291), Data.Length,
                Convert.ToBase64String(sha1.ComputeHash(Data)));
        }
    }
}
