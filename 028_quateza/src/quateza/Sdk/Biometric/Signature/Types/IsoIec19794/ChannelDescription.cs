/*
 * Decodes and encodes one channel's attribute block: a flags byte, then a 16-bit big-endian value
 * for each set bit. FromBytes walks the bits from 7 down to 0, converts each value according to
 * the attribute and, for minimum, maximum and mean, the channel. It reports the bytes it consumed
 * through its out parameter so the caller can advance its own offset. ToBytes rebuilds the flags
 * from the dictionary keys and writes the values in descending key order, which is the same order
 * FromBytes reads them in.
 */
using System;
using System.IO;
using quateza.Sdk.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794
{
    /// <summary>
    /// Represents a channel and its properties.
    /// </summary>
    public class ChannelDescription
    {
        /// <summary>
        /// Channel flag value.
        /// </summary>
        public Channel Channel;

        /// <summary>
        /// Channel attributes and their values.
        /// </summary>
        public Dictionary<ChannelAttribute, double> Attributes;

        /// <summary>
        /// Constructs a <see cref="ChannelDescription"/> from a byte array.
        /// </summary>
        /// <param name="channel">Depicting the channel for which the attributes are constructed.</param>
        /// <param name="isoBytes">Biometric data block data.</param>
        /// <param name="offset">Offset of the body within the byte array.</param>
        /// <param name="length">Length of the attributes (output parameter).</param>
        /// <returns>The constructed <see cref="ChannelDescription"/> object.</returns>
        public static ChannelDescription FromBytes(Channel channel, byte[] isoBytes, int offset, out int length)
        {
            if (isoBytes == null)
            {
                throw new ArgumentNullException("isoBytes");
            }

            // Each bit index maps to one attribute, so the dictionary never receives a duplicate
            // key from a single flags byte.
            var result = new ChannelDescription {Channel = channel, Attributes = new Dictionary<ChannelAttribute, double>()};

            var attributeFlags = isoBytes[offset];
            // The length counts the bytes consumed from offset, starting with the flags byte
            // itself; it ends as 1 plus 2 for each set bit.
            length = 1;

            // Reading from the highest bit down means the values appear in the stream in
            // descending attribute order.
            for (int i = 7; i >= 0; i--)
            {
                if ((attributeFlags & (1 << i)) != 0)
                {
                    var attribute = (ChannelAttribute)i;
                    // The value sits right after the bytes already consumed; length is only
                    // advanced after the switch, so both index expressions refer to the same
                    // attribute's two bytes.
                    var value16 = (isoBytes[offset + length] << 8) | isoBytes[offset + length + 1];
                    var value = 0d;
                    switch (attribute)
                    {
                        case ChannelAttribute.ScalingValue:
                            // The upper 5 bits hold an exponent biased by 16, giving -16 to 15,
                            // and the lower 11 bits hold a fraction over 2048. For example, 0x8400
                            // gives exponent 16 - 16 = 0 and mantissa 1024, so msc is 1.5 and the
                            // value is 1.5.
                            var exponent = ((value16 & 0xF800) >> 11) - 16;
                            var mantissa = (value16 & 0x7FF);
                            var msc = 1 + mantissa / (Math.Pow(2, 11));
                            value = msc * Math.Pow(2, exponent);
                            break;
                        case ChannelAttribute.Maximum:
                        case ChannelAttribute.Minimum:
                            // These channels store minimum and maximum unsigned. Every other
                            // channel stores them offset by 0x8000, so the raw value 0x0000
                            // decodes to -32768 and 0x8000 decodes to 0.
                            switch (channel)
                            {
                                case Channel.Z:
                                case Channel.T:
                                case Channel.DT:
                                case Channel.F:
                                case Channel.AZ:
                                case Channel.EL:
                                case Channel.R:
                                    value = value16;
                                    break;
                                default:
                                    value = value16 - 0x8000;
                                    break;
                            }
                            break;
                        case ChannelAttribute.Mean:
                            // Mean follows the same unsigned-or-offset rule as minimum and
                            // maximum.
                            switch (channel)
                            {
                                case Channel.Z:
                                case Channel.T:
                                case Channel.DT:
                                case Channel.F:
                                case Channel.AZ:
                                case Channel.EL:
                                case Channel.R:
                                    value = value16;
                                    break;
                                default:
                                    value = value16 - 0x8000;
                                    break;

                            }
                            break;
                        case ChannelAttribute.StdDev:
                            value = value16;
                            break;
                        case ChannelAttribute.Const:
                            value = value16;
                            break;
                        // These attributes keep the value 0, yet their two bytes are still
                        // consumed and the attribute is still added to the dictionary.
                        case ChannelAttribute.RFU:
                        case ChannelAttribute.LinearComponentRemoved:
                            break;
                        default:
                            throw new IsoIec19794Exception(string.Format("Invalid channel attribute {0}.", attribute));

                    }
                    length += 2;
                    result.Attributes.Add(attribute, value);
                }
            }

            return result;
        }

        /// <summary>
        /// Converts this instance of a <see cref="ChannelDescription"/> into its byte array representation.
        /// </summary>
        /// <returns>Byte array representation of the attributes.</returns>
        public byte[] ToBytes()
        {
            // The flags are rebuilt from the keys present, so a set bit exists exactly for each
            // stored attribute.
            byte attributeFlags = 0;
            for (int i = 7; i >= 0; i--)
            {
                if (this.Attributes.ContainsKey((ChannelAttribute)i))
                {
                    attributeFlags |= (byte)(1 << i);
                }
            }

            using (var stream = new MemoryStream())
            {
                stream.WriteByte(attributeFlags);

                // Descending key order matches the bit order FromBytes reads, which lets the
                // output round-trip through FromBytes.
                foreach (var attribute in this.Attributes.OrderByDescending(a => (int)a.Key))
                {
                    double value = 0;
                    switch (attribute.Key)
                    {
                        case ChannelAttribute.ScalingValue:
                            // This inverts the decoding: the exponent is floor(log2 value) and the
                            // mantissa is the truncated fraction times 2048. For example, 1.5
                            // gives exponent 0 and mantissa 1024, so the value is (16 << 11) +
                            // 1024 = 0x8400, the same bits FromBytes turns back into 1.5.
                            var exponent = (int)(Math.Floor(Math.Log(attribute.Value, 2)));
                            var mantissa = (short)((attribute.Value / Math.Pow(2, exponent) - 1) * 2048);
                            value = (exponent + 16) << 11;
                            value += (mantissa & 0x7FF);
                            break;
                        case ChannelAttribute.Maximum:
                        case ChannelAttribute.Minimum:
                            switch (Channel)
                            {
                                case Channel.Z:
                                case Channel.T:
                                case Channel.DT:
                                case Channel.F:
                                case Channel.AZ:
                                case Channel.EL:
                                case Channel.R:
                                    value = attribute.Value;
                                    break;
                                default:
                                    // Adding 0x8000 reverses the subtraction in FromBytes, so
                                    // -32768 is written as 0x0000 and 0 is written as 0x8000.
                                    value = attribute.Value + 0x8000;
                                    break;
                            }
                            break;
                        case ChannelAttribute.Mean:
                            switch (Channel)
                            {
                                case Channel.Z:
                                case Channel.T:
                                case Channel.DT:
                                case Channel.F:
                                case Channel.AZ:
                                case Channel.EL:
                                case Channel.R:
                                    value = attribute.Value;
                                    break;
                                default:
                                    // Mean uses the same offset as minimum and maximum for the
                                    // channels not listed above.
                                    value = attribute.Value + 0x8000;
                                    break;
                            }
                            break;
                        case ChannelAttribute.StdDev:
                            value = attribute.Value;
                            break;
                        case ChannelAttribute.Const:
                            value = attribute.Value;
                            break;
                        // Any value stored for these attributes is ignored, and two zero bytes are
                        // written in its place.
                        case ChannelAttribute.RFU:
                        case ChannelAttribute.LinearComponentRemoved:
                            break;
                        default:
                            throw new IsoIec19794Exception(string.Format("Invalid channel attribute {0}.", attribute));
                    }

                    // The cast through int keeps the low 16 bits. For example, 0x8400 still yields
                    // the bytes 0x84 and 0x00.
                    stream.WriteByte(ByteHelper.Hi((short)(int)value));
                    stream.WriteByte(ByteHelper.Lo((short)(int)value));
                }
                // The result is 1 + 2 × (number of attributes) bytes long, matching the length
                // FromBytes reports for the same block.
                return stream.ToArray();
            }
        }
    }
}
