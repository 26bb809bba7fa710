/*
 * Decodes and encodes the attribute block of one channel in an ISO/IEC 19794 signature record. The
 * block is one header byte whose set bits name the attributes present, followed by a two-byte
 * big-endian value for each attribute, in order from bit 7 down to bit 0. FromBytes walks the
 * header bits, turns each raw word into a double in Attributes and reports how many bytes it
 * consumed. ToBytes rebuilds the header from the keys present and encodes each value again in the
 * same order. The channel decides whether Minimum, Maximum and Mean are read as plain unsigned
 * words or shifted by 32768 into a signed range.
 */
namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common
{
    using System;
    using System.Collections.Generic;
    using quateza.Sdk.Biometric.Signature.Types.Signature;

    /// <summary>
    /// Holds the decoded values of one channel; an attribute is marked in the encoded header
    /// exactly when its key is in Attributes.
    /// </summary>
    public class IsoIec19794ChannelDescription
    {
        // - members

        // --- public

        public Dictionary<IsoIec19794ChannelAttribute, double> Attributes;
        /// <summary>
        /// ToBytes reads this field to choose between unsigned and offset encoding for Minimum,
        /// Maximum and Mean, so it must match the channel the description belongs to.
        /// </summary>
        public IsoIec19794Channel Channel;

        // - methods

        // --- public

        public static IsoIec19794ChannelDescription FromBytes(IsoIec19794Channel channel, byte[] isoBytes, int offset,
                                                              out int length)
        {
            // The caller must leave 1 byte plus 2 bytes per set header bit after offset, or the
            // array indexing throws IndexOutOfRangeException; length returns that total, e.g.
            // header 0xC0 sets bits 7 and 6 and gives length 5.
            if (null == isoBytes)
            {
                throw new ArgumentNullException(EmbeddedStrings.GetString(1456680680));
            }

            var channelDescription = new IsoIec19794ChannelDescription
                                         {
                                             Channel = channel,
                                             Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>(),
                                         };

            // length starts at 1 to count this header byte, so each value word is read right after
            // it.
            var attributeHeader = isoBytes[offset];
            length = 1;

            // The description can consist up to 8 attributes
            for (var i = 7; i >= 0; i--)
            {
                // Values are stored in descending bit order, so this loop direction must match
                // ToBytes or words would be paired with the wrong attributes.
                if ((attributeHeader & (1 << i)) != 0)
                {
                    // Read the two bytes of the attribute value at the next offset
                    var attribute = (IsoIec19794ChannelAttribute)i;
                    // Big-endian: the byte at offset + length is the high byte of the 16-bit word.
                    var encoded = (isoBytes[offset + length] << 8) | isoBytes[offset + length + 1];
                    var value = 0.0;

                    switch (attribute)
                    {
                        case IsoIec19794ChannelAttribute.ScalingValue:
                            // The top 5 bits hold an exponent biased by 16 (range -16 to 15), and
                            // the low 11 bits hold a fraction with an implied leading 1; e.g.
                            // 0x8400 gives exponent 16 - 16 = 0 and mantissa 1024, so 1 +
                            // 1024/2048 = 1.5, while 0x7800 gives exponent -1 and value 0.5.
                            var exponent = ((encoded & 0xF800) >> 11) - 16;
                            var mantissa = encoded & 0x7FF;

                            value = (1 + (mantissa / Math.Pow(2, 11))) * Math.Pow(2, exponent);
                            break;

                        case IsoIec19794ChannelAttribute.RFU:
                        // These attributes keep the value 0, but their two bytes are still
                        // consumed below, and ToBytes mirrors this by writing two zero bytes.
                        case IsoIec19794ChannelAttribute.LinearComponentRemoved:
                            break;

                        case IsoIec19794ChannelAttribute.Const:
                            value = encoded;
                            break;

                        case IsoIec19794ChannelAttribute.Minimum:
                        case IsoIec19794ChannelAttribute.Maximum:
                            // The channels listed here keep the raw unsigned word; every other
                            // channel stores value + 32768, so a raw 0 decodes to -32768 and
                            // 0x8000 decodes to 0.
                            if (channel is IsoIec19794Channel.T or IsoIec19794Channel.DT or IsoIec19794Channel.F or
                                           IsoIec19794Channel.Z or IsoIec19794Channel.A or IsoIec19794Channel.E or
                                           IsoIec19794Channel.R)
                            {
                                value = encoded;
                            }
                            else
                            {
                                // Convert from 2 Complement values
                                value = encoded - 32768;
                            }

                            break;
                        case IsoIec19794ChannelAttribute.Mean:
                            if (channel is IsoIec19794Channel.T or IsoIec19794Channel.DT or IsoIec19794Channel.F or
                                           IsoIec19794Channel.Z or IsoIec19794Channel.A or IsoIec19794Channel.E or
                                           IsoIec19794Channel.R)
                            {
                                value = encoded;
                            }
                            else
                            {
                                // Convert from 2 Complement values
                                value = encoded - 32768;
                            }

                            break;

                        case IsoIec19794ChannelAttribute.StdDev:
                            value = encoded;
                            break;

                        default:
                            // An attribute index without a case above aborts the whole decode with
                            // IsoIec19794Exception, and no partial description is returned.
                            throw new IsoIec19794Exception(string.Format(EmbeddedStrings.GetString(1456680677), attribute));
                    }

                    // Move to the next attribute
                    length += 2;

                    // Add the attribute to the description
                    channelDescription.Attributes.Add(attribute, value);
                }
            }

            return channelDescription;
        }

        /// <summary>
        /// The output is 1 byte plus 2 bytes per attribute present, the same total that FromBytes
        /// reports as length for these bytes.
        /// </summary>
        public Byte[] ToBytes()
        {
            using (var stream = new System.IO.MemoryStream())
            {
                // The header has to precede all values in the stream, so it is finished in a first
                // pass before any value is written.
                byte header = 0;

                // The description can consist up to 8 attributes
                for (var i = 7; i >= 0; i--)
                {
                    var attribute = (IsoIec19794ChannelAttribute)i;

                    // Write the value if present
                    if (Attributes.ContainsKey(attribute))
                    {
                        header |= (byte)(1 << i);
                    }
                }

                stream.WriteByte(header);

                // The second pass uses the same descending order as the header bits, so FromBytes
                // pairs each word with the right attribute.
                for (var i = 7; i >= 0; i--)
                {
                    var attribute = (IsoIec19794ChannelAttribute)i;

                    // Write the value if present
                    if (Attributes.ContainsKey(attribute))
                    {
                        var value = Attributes[attribute];
                        double encoded = 0;

                        switch (attribute)
                        {
                            case IsoIec19794ChannelAttribute.ScalingValue:
                                // This is the inverse of the decode: the exponent is floor(log2
                                // value) and the fraction is truncated to 11 bits; e.g. 1.5 gives
                                // exponent 0 and mantissa 1024, so encoded = ((0 + 16) << 11) +
                                // 1024 = 33792 = 0x8400.
                                var exponents = (int)Math.Floor(Math.Log(value, 2));
                                var mantissa = ((short)((value / Math.Pow(2, exponents) - 1) * 2048));

                                encoded = ((exponents + 16) << 11);
                                encoded += (mantissa & 0x7FF);
                                break;

                            case IsoIec19794ChannelAttribute.RFU:
                            case IsoIec19794ChannelAttribute.LinearComponentRemoved:
                                break;

                            case IsoIec19794ChannelAttribute.Const:
                                encoded = value;
                                break;

                            case IsoIec19794ChannelAttribute.Minimum:
                            case IsoIec19794ChannelAttribute.Maximum:
                                // Signed channels get their offset back by adding 32768, e.g.
                                // -32768 encodes as 0 and -100 encodes as 32668 (0x7F9C).
                                if (Channel is IsoIec19794Channel.T or IsoIec19794Channel.DT or
                                                 IsoIec19794Channel.F or IsoIec19794Channel.Z or
                                                 IsoIec19794Channel.A or IsoIec19794Channel.E or IsoIec19794Channel.R)
                                {
                                    encoded = value;
                                }
                                else
                                {
                                    encoded = value + 32768;
                                }

                                break;

                            case IsoIec19794ChannelAttribute.Mean:
                                if (Channel is IsoIec19794Channel.T or IsoIec19794Channel.DT or
                                                 IsoIec19794Channel.F or IsoIec19794Channel.Z or
                                                 IsoIec19794Channel.A or IsoIec19794Channel.E or IsoIec19794Channel.R)
                                {
                                    encoded = value;
                                }
                                else
                                {
                                    encoded = value + 32768;
                                }

                                break;

                            case IsoIec19794ChannelAttribute.StdDev:
                                encoded = value;
                                break;

                            default:
                                throw new IsoIec19794Exception(string.Format(EmbeddedStrings.GetString(1456680677), attribute));
                        }

                        // The cast through int keeps only the low 16 bits, so values from 32768 to
                        // 65535 still write the same two bytes.
                        stream.WriteByte(BitBuffer.HiByte((short)(int)encoded));
                        stream.WriteByte(BitBuffer.LoByte((short)(int)encoded));
                    }
                }

                return stream.ToArray();
            }
        }
    }
}
