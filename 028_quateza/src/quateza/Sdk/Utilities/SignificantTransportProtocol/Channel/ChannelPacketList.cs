using System;
using System.Collections.Generic;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Channel
{
    /// <summary>
    /// Für die Serialisierung von den zu sendenden Nachrichten ist die einzige einschränkung Nachrichten-ids Kollisionen zu vermeiden. Der Rest ist für die
    /// Nachrichteninhalte frei interpretierbar bzw. wird protokollseitig durch die <see cref="SignificantTransportProtocol"/>
    /// bereitgestellt.
    /// </summary>
    public class ChannelPacketList : List<ChannelPacket>
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="ChannelPacketList"/> Klasse
        /// die entsprechend des hier übergebenen <paramref name="maxSize"/>
        /// organisiert ist.
        /// </summary>
        /// <param name="maxSize">Payload-Größe der zu sendenden Daten.</param>
        public ChannelPacketList(int maxSize)
        {
            // This value is passed to ChannelPacket as the total packet size, header included.
            // Each packet therefore carries at most MaxSize minus 14 payload bytes.
            MaxSize = maxSize;
        }

        #region Static clientside MessageId generation with thread safety

        /// <summary>
        /// Initialisierung des von Server-Seitig aktuell handelbaren Integer-Bereichs (siehe Threading-Erläuterung).
        /// </summary>
        private static int MaxMsgIdServerSide = Int32.MaxValue;

        /// <summary>
        /// Initialisierung des von Client-Seitigen aktuell handelbaren Integer-Bereichs (siehe Threading-Erläuterung).
        /// </summary>
        private static int MinMsgIdClientSide = Int32.MinValue;

        /// <summary>
        /// Der Marker auf dem gelockt wird.
        /// </summary>
        private static readonly object LockObject = new object();

        /// <summary>
        /// Thread-Sichere Generierung einer Nachrichten-Id. Diese Methode kann von 2 Quellen gleichzeitig abgefragt
        /// werden, und liefert in beiden Fällen nicht überschneidende Id's.
        /// </summary>
        /// <returns>Die generierten Nachrichten Id.</returns>
        public static int GetNextMsgIdClientSide()
        {
            // Both generators share one lock. Client ids come from Int32.MinValue up to -1 and
            // server ids from Int32.MaxValue down to 1, so the two sides never hand out the same
            // id, and 0 is never issued.
            lock ( LockObject )
            {
                int ret = MinMsgIdClientSide;
                MinMsgIdClientSide++;
                // After -1 is returned, the counter reaches 0 and wraps to Int32.MinValue, so ids
                // repeat after 2^31 calls. The increment itself never overflows.
                if ( MinMsgIdClientSide >= 0 )
                {
                    // if too large: roll over to first
                    MinMsgIdClientSide = Int32.MinValue;
                }
                return ret;
            }
        }

        /// <summary>
        /// Thread-Sichere Generierung einer Nachrichten-Id. Diese Methode kann von 2 Quellen gleichzeitig
        /// abgefragt werden, und liefert in beiden Fällen nicht überschneidende Id's.
        /// </summary>
        /// <returns>Die generierten Nachrichten Id.</returns>
        public static int GetNextMsgIdServerSide()
        {
            lock ( LockObject )
            {
                int ret = MaxMsgIdServerSide;
                MaxMsgIdServerSide--;
                // After 1 is returned, the counter reaches 0 and wraps to Int32.MaxValue, so 0 is
                // never returned.
                if ( MaxMsgIdServerSide <= 0 )
                {
                    // if too small: roll over to first
                    MaxMsgIdServerSide = Int32.MaxValue;
                }
                return ret;
            }
        }

        #endregion

        /// <summary>
        /// Die maximal mögliche Payload-Größe (auch Packet-Size). Siehe auch <see cref="ChannelPacket"/>.
        /// </summary>
        public int MaxSize { get; private set; }

        /// <summary>
        /// Versucht in dieser Liste eine Nachricht zu finden, die vollständig ist (aufgrund der SequenceNr bzw. der 
        /// Anzahl der Messages).
        /// </summary>
        /// <returns>
        /// Die Liste mit den <see cref="ChannelPacket" /> falls eine Nachricht vollständig ist,
        /// andernfalls null.
        /// </returns>
        public ChannelPacketList FindFirstCompleteSequence()
        {
            // Packets are checked in list order, so the message whose packet appears first wins,
            // not the lowest id.
            ChannelPacket presentMsgNumber = null;
            foreach ( ChannelPacket current in this )
            {
                presentMsgNumber = current;
                // A single-packet message is returned at once, without checking its sequence
                // number.
                if ( presentMsgNumber.NrOfPackets == 1 )
                {
                    ChannelPacketList ret = new ChannelPacketList(MaxSize);
                    ret.Add(presentMsgNumber);
                    return ret;
                }
                if ( IsMessageComplete(presentMsgNumber.MsgId) )
                {
                    // A new list is returned. The packets stay in this list until they are removed
                    // with Remove.
                    return GetMessageByMessageId(presentMsgNumber.MsgId);
                }
            }
            return null;
        }

        /// <summary>
        /// Gibt den Payload der enthaltenen <see cref="ChannelPacket"/> zurück. Der Schritt vorher ist vielleicht sinnvoll:
        /// Mittels <see cref="FindFirstCompleteSequence"/> rausholen welche Nachrichten schon vollständig sind.
        /// Diese Methode kann auch auf unvollständigen ausgeführt werden.
        /// </summary>
        /// <returns>Liste der aufgesammelten payload wird zurückgegeben.</returns>
        public byte[] GetData()
        {
            // This reorders this list in place. All packets are concatenated regardless of MsgId,
            // so the list should hold one message only.
            SortBySequenceIdx();
            // first calc overall length for allocation (padding reserve-allocation)
            int overallLen = 0;
            foreach ( ChannelPacket packet in this )
            {
                if ( packet.Data != null )
                {
                    overallLen += packet.Data.Length;
                }
            }

            // Packets with null Data add nothing. For example, payloads of 86, 86 and 28 bytes
            // give a 200-byte result.
            byte[] ret = new byte[overallLen];
            int pos = 0;
            foreach ( ChannelPacket packet in this )
            {
                if ( packet.Data != null )
                {
                    Array.Copy(packet.Data, 0, ret, pos, packet.Data.Length);
                    pos += packet.Data.Length;
                }
            }
            return ret;
        }

        /// <summary>
        /// Verlangt eine Sortierung entsprechend dem Sequencierungswert.
        /// </summary>
        public void SortBySequenceIdx()
        {
            Sort(new PacketSequenceComparer());
        }

        /// <summary>
        /// Filtern und Zusammenfassen von <see cref="ChannelPacket"/> zu einer Liste die sich anhand ihrer Id ergibt.
        /// </summary>
        /// <param name="id">Addressiert anhand der Id.</param>
        /// <returns>Null falls nichts gefunden ist, sonst ein <see cref="ChannelPacketList"/>.</returns>
        private ChannelPacketList GetMessageByMessageId(int id)
        {
            ChannelPacket presentMsgNumber = null;
            ChannelPacketList tmp = new ChannelPacketList(MaxSize);
            foreach ( ChannelPacket current in this )
            {
                presentMsgNumber = current;
                if ( presentMsgNumber.MsgId != id )
                {
                    continue;
                }
                // Duplicates with the same MsgId and PacketSequenceNr are dropped, and the first
                // one is kept.
                tmp.AddPacketIfNotContained(presentMsgNumber);
            }
            return tmp;
        }

        /// <summary>
        /// Prüft, ob eine Nachricht vollständig ist.
        /// </summary>
        /// <param name="id">Die Nachrichten-Id.</param>
        /// <returns>Ist die Nachricht vollständig <c>true</c>, sonst <c>false</c>.</returns>
        private bool IsMessageComplete(int id)
        {
            int numPackages = -1;
            HashSet<int> received = null;
            foreach ( ChannelPacket current in this )
            {
                if ( current.MsgId != id )
                {
                    continue;
                }
                if ( received == null )
                {
                    // The first matching packet fixes the expected count. A count of zero or less
                    // means the message is never complete.
                    numPackages = current.NrOfPackets;
                    if ( numPackages <= 0 )
                    {
                        return false;
                    }
                    received = new HashSet<int>();
                }
                int sequenceNr = current.PacketSequenceNr;
                // One out-of-range sequence number marks the whole message as incomplete; it is
                // not just skipped.
                if ( sequenceNr < 0 || sequenceNr >= numPackages )
                {
                    return false;
                }
                // The set ignores repeats, so a count of 3 needs the distinct indexes 0, 1 and 2.
                received.Add(sequenceNr);
            }
            if ( received == null )
            {
                return false;
            }
            return received.Count == numPackages;
        }

        /// <summary>
        /// Aufsplitten von <paramref name="bytes"/> für das Versenden von Nachrichten die größer sind
        /// als <see cref="ChannelPacket.MaxDataSize"/>.
        /// </summary>
        /// <param name="bytes">Die einzusplittenden/Auszugebenden Daten.</param>
        /// <param name="packetSize">Max. Paket/Sequenz-Größe.</param>
        /// <returns></returns>
        private static List<byte[]> SplitMessageIntoChunks(byte[] bytes, int packetSize)
        {
            List<byte[]> ret = new List<byte[]>();
            int offset = 0;
            // For example, 200 bytes with packetSize 86 give chunks of 86, 86 and 28 bytes.
            while ( offset < bytes.Length )
            {
                int sendBlockSize = packetSize;
                if ( bytes.Length - offset < sendBlockSize )
                {
                    sendBlockSize = (bytes.Length - offset);
                }
                byte[] tosend = new byte[sendBlockSize];
                Array.Copy(bytes, offset, tosend, 0, sendBlockSize);
                offset += sendBlockSize;
                ret.Add(tosend);
            }
            // Empty input still yields one empty chunk, so an empty message goes out as one packet
            // with NrOfPackets 1.
            if ( ret.Count == 0 )
            {
                ret.Add(new byte[0]);
            }
            return ret;
        }

        /// <summary>
        /// Fügt dieser Liste eine Nachricht hinzu.
        /// </summary>
        /// <param name="data">Binärdaten für die Nachricht.</param>
        /// <param name="type">Der Typ der Binärdaten.</param>
        /// <param name="msgId">Id mit der die Nachricht adressiert werden kann.</param>
        public void AddMessage(byte[] data, short type, int msgId)
        {
            // The constructor throws if MaxSize is below 14. The payload capacity of this packet
            // sets the chunk size.
            ChannelPacket cp = new ChannelPacket(MaxSize);
            List<byte[]> splittedMsgs = SplitMessageIntoChunks(data, cp.MaxDataSize);
            for ( int i = 0; i < splittedMsgs.Count; i++ )
            {
                cp.MsgId = msgId;
                cp.NrOfPackets = splittedMsgs.Count;
                cp.PacketSequenceNr = i;
                cp.Type = type;
                cp.SetData(splittedMsgs[i]);
                Add(cp);
                // Add stores the reference, so every chunk needs a fresh packet. Reusing cp would
                // make all entries the same object.
                cp = new ChannelPacket(MaxSize);
            }
        }

        /// <summary>
        /// Fügt dieser Liste ein Paket hinzu (wenn es nicht schon vorhanden ist).
        /// </summary>
        /// <param name="cp">Ein <see cref="ChannelPacket" /> beliebiger Größe.</param>
        /// <returns><c>false</c> falls das Paket enthalten gewesen ist, sonst <c>true</c>.</returns>
        public bool AddPacketIfNotContained(ChannelPacket cp)
        {
            // Two packets count as the same when their MsgId and PacketSequenceNr match, whatever
            // their payload or Type.
            foreach ( ChannelPacket current in this )
            {
                if ( cp.MsgId != current.MsgId )
                {
                    continue;
                }

                if ( cp.PacketSequenceNr == current.PacketSequenceNr )
                {
                    return false;
                }
            }
            Add(cp);
            return true;
        }

        /// <summary>
        /// Fügt dieser Liste ein Nachricht mittels einer <see cref="Message"/> hinzu.
        /// </summary>
        /// <param name="vt">Ein <see cref="Message"/>.</param>
        /// <param name="msgId">Message-Id.</param>
        public void AddMessage(Message vt, int msgId)
        {
            // The message type id becomes the Type field of every packet header.
            byte[] bytes = vt.ToBytes();
            AddMessage(bytes, vt.GetTypeId(), msgId);
        }

        /// <summary>
        /// Entfernt eine Nachricht (Packetweise).
        /// </summary>
        /// <param name="remove">Zu entfernende Pakete.</param>
        public void Remove(IEnumerable<ChannelPacket> remove)
        {
            if ( remove == null )
            {
                return;
            }
            foreach ( ChannelPacket cpiter in remove )
            {
                // ChannelPacket does not override Equals, so packets are matched by reference.
                // Packets not in the list are ignored.
                base.Remove(cpiter);
            }
        }
    }
}
