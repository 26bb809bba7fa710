/*
 * Encodes and decodes the binary fields of a signature record: big-endian integers, a channel mask
 * with one description per channel, a sample point list with a 3-byte count, and a 9-byte date and
 * time. Write methods append to a MemoryStream. The simple read methods take a fixed offset, while
 * the composite ones take the offset by reference and move it past what they consumed, so calls
 * can be chained. ReadSignaturePackets needs the dictionary that ReadChannels returns, so the
 * channels must be read first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common
{
    public static class IsoIec19794BinaryWriter
    {
        /// <summary>
        /// BitConverter yields host-order bytes, which convertBigEndian puts most significant
        /// first. As a result, 0x0102 is written as 01 02 on any host.
        /// </summary>
        public static void WriteShort(MemoryStream ms, short value)
        {
            var data = BitConverter.GetBytes(value);
            ms.Write(convertBigEndian(data), 0, data.Length);
        }

        public static void WriteUshort(MemoryStream ms, ushort value)
        {
            var data = BitConverter.GetBytes(value);
            ms.Write(convertBigEndian(data), 0, data.Length);
        }

        public static void WriteUint(MemoryStream ms, uint value)
        {
            var data = BitConverter.GetBytes(value);
            ms.Write(convertBigEndian(data), 0, data.Length);
        }

        /// <summary>
        /// Bit c of the mask is set when the dictionary holds the channel whose enum value is c, so
        /// channels 0 and 2 give mask 0x0005. Keys outside 0 to 15 are neither flagged nor written.
        /// </summary>
        public static void WriteChannels(MemoryStream ms, Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> channels)
        {
            short channelMask = 0;
            for (var c = 15; c >= 0; c--)
            {
                if (channels.ContainsKey((IsoIec19794Channel)c))
                {
                    channelMask     |= (short) (1 << c);
                }
            }

            WriteShort(ms, channelMask);

            // Descriptions are written from bit 15 down to bit 0, the same order ReadChannels
            // walks, so each description lines up with its mask bit.
            for (var c = 15; c >= 0; c--)
            {
                if (channels.ContainsKey((IsoIec19794Channel)c))
                {
                    var cd = channels[(IsoIec19794Channel)c].ToBytes();
                    ms.Write(cd, 0, cd.Length);

                }
            }
        }

        public static void WriteSignaturePackets(MemoryStream ms, ICollection<IsoIec19794SamplePoint> packets)
        {
            byte[] spd;

            // The count is written as three bytes, most significant first, so 300 points become 00
            // 01 2C. Only the low 24 bits of the count are kept.
            ms.WriteByte((byte)(packets.Count >> 16));
            ms.WriteByte((byte)(packets.Count >> 8));
            ms.WriteByte((byte)packets.Count);

            foreach (var sp in packets)
            {
                spd = sp.ToBytes();
                ms.Write(spd, 0, spd.Length);
            }
        }

        /// <summary>
        /// The field takes nine bytes: year and milliseconds as big-endian 16-bit values, and the
        /// other five parts as single bytes. A missing value becomes nine 0xFF bytes, which
        /// ReadDateTimeUtc turns back into null.
        /// </summary>
        public static void WriteDateTimeUtc(MemoryStream ms, DateTime? dateTime)
        {
            if (!dateTime.HasValue)
            {
                ms.Write(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, 0, 9);
                return;
            }

            WriteUshort(ms, (ushort)dateTime.Value.Year);
            ms.WriteByte((byte)dateTime.Value.Month);
            ms.WriteByte((byte)dateTime.Value.Day);
            ms.WriteByte((byte)dateTime.Value.Hour);
            ms.WriteByte((byte)dateTime.Value.Minute);
            ms.WriteByte((byte)dateTime.Value.Second);
            WriteUshort(ms, (ushort)dateTime.Value.Millisecond);
        }

        /// <summary>
        /// convertBigEndian returns a new two-byte copy, reversed on little-endian hosts, so
        /// BitConverter reads it from index 0 and data itself is left unchanged.
        /// </summary>
        public static short ReadShort(byte[] data, int offset)
        {
            return BitConverter.ToInt16(convertBigEndian(data, offset, 2), 0);
        }

        public static ushort ReadUshort(byte[] data, int offset)
        {
            return BitConverter.ToUInt16(convertBigEndian(data, offset, 2), 0);
        }

        public static uint ReadUint(byte[] data, int offset)
        {
            return BitConverter.ToUInt32(convertBigEndian(data, offset, 4), 0);
        }

        /// <summary>
        /// Reads the 16-bit mask, then handles each set bit from 15 down. For each one, the
        /// description parser reports how many bytes it used, and offset moves forward by that
        /// amount.
        /// </summary>
        public static Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> ReadChannels(byte[] data, ref int offset)
        {
            var channels = new Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription>();
            var channelMask = ReadShort(data, offset);
            offset = offset + 2;

            for (var c = 15; c >= 0; c--)
            {
                if ((channelMask & (1 << c)) == 0)
                {
                    continue;
                }

                var channel = (IsoIec19794Channel)c;
                int parsedBytes;
                var channelDescription = IsoIec19794ChannelDescription.FromBytes(channel, data, offset, out parsedBytes);
                offset = offset + parsedBytes;
                channels.Add(channel, channelDescription);
            }

            return channels;
        }

        public static List<IsoIec19794SamplePoint> ReadSignaturePackets(byte[] data, Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> channels, ref int offset)
        {
            var list = new List<IsoIec19794SamplePoint>();
            // The count is three bytes, most significant first. Each point is then parsed with the
            // channel set, and offset moves forward by the bytes that point reported.
            var packetCount = data[offset] << 16 | data[offset + 1] << 8 | data[offset + 2];
            offset = offset + 3;

            for (var pc = 0; pc < packetCount; pc++)
            {
                int parsedBytes;
                var sp = IsoIec19794SamplePoint.FromBytes(channels, data, offset, out parsedBytes);
                offset = offset + parsedBytes;
                list.Add(sp);
            }

            return list;
        }

        /// <summary>
        /// Moves offset nine bytes forward whenever it returns. An all-ones year, month or day
        /// means no date and yields null. A 0xFF in any of hour, minute or second sets all three to
        /// zero. A millisecond value of 0xFFFF is treated as absent. Parts out of range make the
        /// DateTime constructor throw.
        /// </summary>
        public static DateTime? ReadDateTimeUtc(byte[] data, ref int offset)
        {
            var year    = ReadUshort(data, offset);
            var month   = data[offset + 2];
            var day     = data[offset + 3];

            if (year == 0xFFFF || month == 0xFF || day == 0xFF)
            {
                offset = offset + 9;
                return null;
            }

            var                 hour    = data[offset + 4];
            var                 minute  = data[offset + 5];
            var                 second  = data[offset + 6];
            if (
                hour    == 0xFF
                ||
                minute  == 0xFF
                ||
                second  == 0xFF)
            {
                hour        = 0x00;
                minute      = 0x00;
                second      = 0x00;
            }

            var dateTime        = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);
            var milliseconds    = ReadUshort(data, offset + 7);

            if (milliseconds != 0xFFFF)
            {
                dateTime                = dateTime.AddMilliseconds(milliseconds);
            }

            offset                      = offset + 9;

            return dateTime;
        }

        private static byte[] convertBigEndian(byte[] b)
        {
            return convertBigEndian(b, 0, b.Length);
        }

        /// <summary>
        /// Both branches return a new n-byte array taken from index i, so callers get a zero-based
        /// buffer.
        /// </summary>
        private static byte[] convertBigEndian(byte[] b, int i, int n)
        {
            if (BitConverter.IsLittleEndian)
            {
                return reverseBytes(b, i, n);
            }

            return copyBytes(b, i, n);
        }

        /// <summary>
        /// Fills the result from the end of the source slice. For b = [A, B, C, D] with i = 1 and n
        /// = 2, j = 2 writes C to r[0] and j = 1 writes B to r[1].
        /// </summary>
        private static byte[] reverseBytes(byte[] b, int i, int n)
        {
            var r                   = new byte[n];
            var j                   = i + (n - 1);

            while (j >= i)
            {
                var bt              = b[j];
                r[i + (n - 1) - j]  = bt;
                j                   -= 1;
            }

            return r;
        }

        private static byte[] copyBytes(byte[] b, int i, int n)
        {
            var r = new byte[n];

            for (var j = 0; j < n; j++)
            {
                r[j] = b[j + i];
            }

            return r;
        }
    }
}
