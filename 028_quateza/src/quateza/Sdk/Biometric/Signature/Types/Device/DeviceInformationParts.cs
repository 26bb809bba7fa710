/*
 * Defines device-capability records (pressure range, time sampling, z-axis range) and a signature
 * bounding rectangle. Each one flattens its fields into a DataType list in a fixed order and reads
 * them back by walking an index forward one entry per field. DeserializeFrom returns the index
 * just past its last field, so several records can be read one after another from one shared list.
 * A second namespace holds static helpers that write and read a binary layout in
 * most-significant-byte-first order: a channel bit field with per-channel descriptions, a 3-byte
 * sample count with sample points, and a 9-byte timestamp. The readers advance a ref offset, so
 * fields must be consumed in the same order the writers emit them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Types.Device
{
    public class PressureInformation : SerializableObjectList
    {
        private bool airmovesSupported;
        private short maximum;
        private short minimum;
        private bool supported;

        public bool AirmovesSupported { get { return airmovesSupported; } set { airmovesSupported = value; } }

        public short Maximum { get { return maximum; } set { maximum = value; } }
        public short Minimum { get { return minimum; } set { minimum = value; } }

        public bool Supported { get { return supported; } set { supported = value; } }

        /// <summary>
        /// Writes bool, int16, int16, bool in that order, which DeserializeFrom must mirror. A null
        /// list makes this a no-op because of the null-conditional calls.
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList?.Add(new BoolDataType(AirmovesSupported));
            dataTypeList?.Add(new SignedInt16DataType(Maximum));
            dataTypeList?.Add(new SignedInt16DataType(Minimum));
            dataTypeList?.Add(new BoolDataType(Supported));
        }

        /// <summary>
        /// Consumes exactly four entries. For example, startIdx 5 reads entries 5 to 8 and returns
        /// 9. Each cast expects the entry at that position to hold the type SerializeTo put there.
        /// </summary>
        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            AirmovesSupported = (bool)dataTypeList[startIdx++].GetValue();
            Maximum = (short)dataTypeList[startIdx++].GetValue();
            Minimum = (short)dataTypeList[startIdx++].GetValue();
            Supported = (bool)dataTypeList[startIdx++].GetValue();
            return startIdx;
        }
    }

    public class SignatureArea : SerializableObjectList
    {
        private Point location;
        private Size size;

        public SignatureArea()
            : this(new Point(), new Size())
        { }

        public SignatureArea(Point location, Size size)
        {
            Location = location;
            Size = size;
        }

        /// <summary>
        /// Bottom is the smaller Y and Top (Y plus Height) is the larger, so these edges assume Y
        /// grows upward.
        /// </summary>
        public int Bottom { get { return Location.Y; } }

        public int Height { get { return Size.Height; } }

        public int Left { get { return Location.X; } }

        public Point Location { get { return location; } set { location = value; } }

        public int Right { get { return Location.X + Size.Width; } }

        public Size Size { get { return size; } set { size = value; } }

        public int Top { get { return Location.Y + Size.Height; } }

        public int Width { get { return Size.Width; } }

        /// <summary>
        /// Builds the bounding box of the packets. Without air moves, only packets with Pressure
        /// &gt; 0 count. With air moves, every packet counts and pressure only decides the
        /// minimum-size clamp below.
        /// </summary>
        public static SignatureArea FromSignaturePackets(ICollection<SignaturePacket> signaturePackets, bool withAirMoves = false)
        {
            bool penWasDown = false;
            // Sentinels start at the opposite extremes so the first counted packet replaces them.
            // If no packet is counted, they stay in place and no clamping happens.
            int left = int.MaxValue;
            int top = int.MaxValue;
            int right = int.MinValue;
            int bottom = int.MinValue;

            foreach (var signaturePacket in signaturePackets)
            {
                if (!withAirMoves)
                {
                    if (signaturePacket.Pressure > 0)
                    {
                        penWasDown = true;

                        left = Math.Min(left, signaturePacket.X);
                        right = Math.Max(right, signaturePacket.X);
                        // The local bottom tracks the largest Y and top the smallest, so height
                        // below is non-negative and the returned Location is (min X, min Y).
                        bottom = Math.Max(bottom, signaturePacket.Y);
                        top = Math.Min(top, signaturePacket.Y);
                    }
                }
                else
                {
                    // In this mode penWasDown only records whether any pressed packet exists; it
                    // does not filter which points widen the box.
                    if (!penWasDown && signaturePacket.Pressure > 0)
                        penWasDown = true;

                    left = Math.Min(left, signaturePacket.X);
                    right = Math.Max(right, signaturePacket.X);
                    bottom = Math.Max(bottom, signaturePacket.Y);
                    top = Math.Min(top, signaturePacket.Y);
                }
            }

            // Example: pressed packets at (10,20) and (40,25) give left 10, top 20, width 30,
            // height 5.
            int width = right - left;
            int height = bottom - top;
            if (penWasDown)
            {
                // A single pressed point, or points on one line, would give zero width or height.
                // Clamping to 1 makes, for example, a lone point at (7,9) yield a 1x1 area.
                width = Math.Max(1, width);
                height = Math.Max(1, height);
            }

            return new SignatureArea(new Point(left, top), new Size(width, height));
        }

        /// <summary>
        /// Writes X, Y, Width, Height as int32, the order DeserializeFrom reads them.
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList?.Add(new SignedInt32DataType(Location.X));
            dataTypeList?.Add(new SignedInt32DataType(Location.Y));
            dataTypeList?.Add(new SignedInt32DataType(Size.Width));
            dataTypeList?.Add(new SignedInt32DataType(Size.Height));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            int x = (int)dataTypeList[startIdx++].GetValue();
            int y = (int)dataTypeList[startIdx++].GetValue();
            Location = new Point(x, y);

            // C# evaluates arguments left to right, so width is read before height and matches the
            // write order.
            Size = new Size((int)dataTypeList[startIdx++].GetValue(), (int)dataTypeList[startIdx++].GetValue());
            return startIdx;
        }
    }

    public class TimeInformation : SerializableObjectList
    {
        private bool fixedSamplingRate;
        private short samplingRatePointsPerSecond;
        private bool supported;
        private bool timeSupportDuringAirmoves;

        public bool FixedSamplingRate { get { return fixedSamplingRate; } set { fixedSamplingRate = value; } }

        public short SamplingRatePointsPerSecond { get { return samplingRatePointsPerSecond; } set { samplingRatePointsPerSecond = value; } }

        public bool Supported { get { return supported; } set { supported = value; } }

        public bool TimeSupportDuringAirmoves { get { return timeSupportDuringAirmoves; } set { timeSupportDuringAirmoves = value; } }

        /// <summary>
        /// Order is bool, int16, bool, bool. DeserializeFrom reads four entries in the same
        /// sequence.
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList?.Add(new BoolDataType(FixedSamplingRate));
            dataTypeList?.Add(new SignedInt16DataType(SamplingRatePointsPerSecond));
            dataTypeList?.Add(new BoolDataType(Supported));
            dataTypeList?.Add(new BoolDataType(TimeSupportDuringAirmoves));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            FixedSamplingRate = (bool)dataTypeList[startIdx++].GetValue();
            SamplingRatePointsPerSecond = (short)dataTypeList[startIdx++].GetValue();
            Supported = (bool)dataTypeList[startIdx++].GetValue();
            TimeSupportDuringAirmoves = (bool)dataTypeList[startIdx++].GetValue();
            return startIdx;
        }
    }

    public class zAxisInformation : SerializableObjectList
    {
        private int maximum;
        private int minimum;
        private bool supported;

        public int Maximum { get { return maximum; } set { maximum = value; } }

        public int Minimum { get { return minimum; } set { minimum = value; } }

        public bool Supported { get { return supported; } set { supported = value; } }

        /// <summary>
        /// Order is int32 maximum, int32 minimum, bool. DeserializeFrom consumes these three
        /// entries.
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList?.Add(new SignedInt32DataType(Maximum));
            dataTypeList?.Add(new SignedInt32DataType(Minimum));
            dataTypeList?.Add(new BoolDataType(Supported));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            Maximum = (int)dataTypeList[startIdx++].GetValue();
            Minimum = (int)dataTypeList[startIdx++].GetValue();
            Supported = (bool)dataTypeList[startIdx++].GetValue();
            return startIdx;
        }
    }
}

namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common
{
    public static class IsoIec19794BinaryWriter
    {
        public static void WriteShort(System.IO.MemoryStream ms, short value)
        {
            var data = BitConverter.GetBytes(value);
            // ToNetworkOrder returns a new array of the same length, so the byte is written most
            // significant first. For example, 0x1234 becomes 12 34.
            ms.Write(ToNetworkOrder(data), 0, data.Length);
        }

        public static void WriteUshort(System.IO.MemoryStream ms, ushort value)
        {
            var data = BitConverter.GetBytes(value);
            ms.Write(ToNetworkOrder(data), 0, data.Length);
        }

        public static void WriteUint(System.IO.MemoryStream ms, uint value)
        {
            var data = BitConverter.GetBytes(value);
            ms.Write(ToNetworkOrder(data), 0, data.Length);
        }

        /// <summary>
        /// Bit i is set when the map holds the channel whose numeric value is i. Only values 0 to
        /// 15 are considered. Descriptions then follow from the highest bit to the lowest, the
        /// order ReadChannels expects.
        /// </summary>
        public static void WriteChannels(System.IO.MemoryStream ms, Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> channels)
        {
            // Create bit field
            short channelBitField = 0;
            // Example: channels 0 and 3 give the field 0x0009, and then description 3 is written
            // before description 0.
            for (int i = 15; i >= 0; i--)
            {
                if (channels.ContainsKey((IsoIec19794Channel)i))
                    channelBitField |= (short)(1 << i);
            }
            WriteShort(ms, channelBitField);

            for (int i = 15; i >= 0; i--)
            {
                if (channels.ContainsKey((IsoIec19794Channel)i))
                {
                    var padBytes = channels[(IsoIec19794Channel)i].ToBytes();
                    ms.Write(padBytes, 0, padBytes.Length);
                }
            }
        }

        public static void WriteSignaturePackets(System.IO.MemoryStream ms, ICollection<IsoIec19794SamplePoint> packets)
        {
            // Write sample count
            ms.WriteByte((byte)(packets.Count >> 16));
            ms.WriteByte((byte)(packets.Count >> 8));
            ms.WriteByte((byte)packets.Count);

            foreach (var sp in packets)
            {
                var spBytes = sp.ToBytes();
                ms.Write(spBytes, 0, spBytes.Length);
            }
        }

        public static short ReadShort(byte[] data, int offset)
        {
            // Copies the two bytes at offset into host order before conversion, so the source
            // array is left unchanged.
            return BitConverter.ToInt16(ToNetworkOrder(data, offset, 2), 0);
        }

        public static ushort ReadUshort(byte[] data, int offset)
        {
            return BitConverter.ToUInt16(ToNetworkOrder(data, offset, 2), 0);
        }

        public static UInt32 ReadUint(byte[] data, int offset)
        {
            return BitConverter.ToUInt32(ToNetworkOrder(data, offset, 4), 0);
        }

        /// <summary>
        /// Reads a 2-byte bit field and then one description per set bit, from bit 15 down to 0.
        /// Each FromBytes call reports how many bytes it used, which moves the offset to the next
        /// description.
        /// </summary>
        public static Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> ReadChannels(byte[] data, ref int offset)
        {
            Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> channels = new Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription>();
            // The short is sign-extended to int. A set bit 15 makes the value negative, but the
            // tests on bits 0 to 15 still see the original bits.
            int channelBitField = IsoIec19794BinaryWriter.ReadShort(data, offset);
            offset += 2;

            for (int i = 15; i >= 0; i--)
            {
                if ((channelBitField & (1 << i)) != 0)
                {
                    IsoIec19794Channel channel = (IsoIec19794Channel)i;
                    int bytesRead;
                    var desc = IsoIec19794ChannelDescription.FromBytes(channel, data, offset, out bytesRead);
                    offset += bytesRead;
                    channels.Add(channel, desc);
                }
            }


            return channels;
        }

        /// <summary>
        /// Reads a 3-byte big-endian count and then that many sample points. The channel map from
        /// ReadChannels is passed to each decode, and the offset advances by the bytes each point
        /// reports.
        /// </summary>
        public static List<IsoIec19794SamplePoint> ReadSignaturePackets(byte[] data, Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> channels, ref int offset)
        {
            var list = new List<IsoIec19794SamplePoint>();

            // Read amount of sample packets
            var count = data[offset] << 16 | data[offset + 1] << 8 | data[offset + 2];
            offset += 3;

            // Read sample points
            for (int i = 0; i < count; i++)
            {
                int bytesRead;
                var sp = IsoIec19794SamplePoint.FromBytes(channels, data, offset, out bytesRead);
                offset += bytesRead;
                list.Add(sp);
            }

            return list;
        }

        /// <summary>
        /// Layout is year (2 bytes), month, day, hour, minute, second (1 byte each), then
        /// milliseconds (2 bytes), 9 bytes in total.
        /// </summary>
        public static DateTime? ReadDateTimeUtc(byte[] data, ref int offset)
        {
            // Read Date
            var y = IsoIec19794BinaryWriter.ReadUshort(data, offset);
            var m = data[offset + 2];
            var d = data[offset + 3];
            // An all-ones year, month or day marks an absent date. The offset still moves 9 bytes
            // so the following fields stay aligned.
            if (y == ushort.MaxValue || m == byte.MaxValue || d == byte.MaxValue)
            {
                offset += 9;
                return null;
            }

            // Read Time
            var h = data[offset + 4];
            var i = data[offset + 5];
            var s = data[offset + 6];

            // ignore 255 time values, becomes replaced with 0
            if (h == byte.MaxValue || i == byte.MaxValue || s == byte.MaxValue)
            {
                h = 0;
                i = 0;
                s = 0;
            }

            // The DateTime constructor throws ArgumentOutOfRangeException for impossible values
            // such as month 0 or 13.
            DateTime timestamp = new DateTime(y, m, d, h, i, s, DateTimeKind.Utc);
            var ms = IsoIec19794BinaryWriter.ReadUshort(data, offset + 7);
            // 0xFFFF means no milliseconds. For example, bytes 01 F4 add 500 ms.
            if (ms != ushort.MaxValue)
                timestamp = timestamp.AddMilliseconds(ms);

            offset += 9;
            return timestamp;
        }

        private static byte[] ToNetworkOrder(byte[] a)
        {
            return ToNetworkOrder(a, 0, a.Length);
        }

        private static byte[] ToNetworkOrder(byte[] a, int startIdx, int length)
        {
            // On little-endian hosts the slice is reversed. On big-endian hosts it is only copied.
            // Either way the result is a new array of the requested length.
            if (BitConverter.IsLittleEndian)
                return ToNetworkOrderInternal(a, startIdx, length);
            else
                return GetBytesInternal(a, startIdx, length);
        }

        private static byte[] ToNetworkOrderInternal(byte[] a, int startIdx, int length)
        {
            byte[] reversed = new byte[length];
            // Walks the source slice backwards while the target index counts up from 0. For
            // example, startIdx 4 and length 2 copy a[5] to slot 0 and a[4] to slot 1.
            for (int i = startIdx + (length - 1); i >= startIdx; i--)
            {
                byte tmp = a[i];
                reversed[startIdx + (length - 1) - i] = tmp;
            }

            return reversed;
        }

        /// <summary>
        /// Copies the slice unchanged into a zero-based array, so callers can always convert
        /// starting at index 0.
        /// </summary>
        private static byte[] GetBytesInternal(byte[] a, int startIdx, int length)
        {
            var buffer = new byte[length];
            for (int i = 0; i < length; i++)
                buffer[i] = a[i + startIdx];

            return buffer;
        }
    }
}
