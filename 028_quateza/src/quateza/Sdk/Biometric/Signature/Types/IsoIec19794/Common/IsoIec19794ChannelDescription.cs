using System;
using System.Collections.Generic;
using System.IO;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common
{
    /// <summary>
    /// Channel description within an ISO/IEC 19794 file as defined in
    /// ISO/IEC 19794-7:2007.
    /// </summary>
    public class IsoIec19794ChannelDescription
    {
        /// <summary>
        /// List of attributes defined for this channel.
        /// </summary>
        public Dictionary<IsoIec19794ChannelAttribute, double> Attributes;

        /// <summary>
        /// Key of the channel this description belongs to; FromBytes and ToBytes use it to decide
        /// whether Minimum, Maximum and Mean carry the 0x8000 offset.
        /// </summary>
        public IsoIec19794Channel Channel;

        /// <summary>
        /// Parses a channel description from bytes.
        /// </summary>
        /// 
        /// <param name="isoBytes">ISO/IEC file containing the channel description.</param>
        /// <param name="offset">Offset where the channel description starts inside the ISO/IEC file.</param>
        /// <param name="length">Size of the channel description in bytes, if parsing was successfull.</param>
        ///
        /// <returns>Channel description in object form.</returns>
        public static IsoIec19794ChannelDescription FromBytes(IsoIec19794Channel channel, byte[] isoBytes, int offset, out int length)
        {
            if (isoBytes == null)
            {
                throw new ArgumentNullException("isoBytes");
            }

            IsoIec19794ChannelDescription description = new IsoIec19794ChannelDescription()
            {
                Channel = channel,
                Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            };

            // The first byte is a presence bitmask, bit 7 first; each set bit adds one big-endian
            // 16-bit field, so a mask with three bits set gives a total length of 1 + 3 * 2 = 7
            // bytes.
            byte attributePresenceIndicator = isoBytes[offset];
            length = 1;

            // go through all the attributes
            for (int i = 7; i >= 0; i--)
            {
                // if this attribute is present, then read it
                if ((attributePresenceIndicator & (1 << i)) != 0)
                {
                    // The bit index is the attribute value, so the enum numbering must match the
                    // bit positions of the presence byte.
                    IsoIec19794ChannelAttribute attribute = (IsoIec19794ChannelAttribute)i;
                    // Big-endian read with no bounds check; a truncated array throws
                    // IndexOutOfRangeException instead of IsoIec19794Exception.
                    int value = (isoBytes[offset + length] << 8) | isoBytes[offset + length + 1];
                    double extractedValue = 0;

                    switch (attribute)
                    {
                        // parse the 16-bit Scaling Value as defined in  ISO/IEC 19794-7:2007 section 5.2
                        case IsoIec19794ChannelAttribute.ScalingValue:
                            // The top 5 bits hold the exponent biased by 16 and the low 11 bits
                            // hold the mantissa fraction. Example: 0x8000 gives an exponent of 16
                            // - 16 = 0 and a mantissa of 0, so the value is 1.0.
                            int exp = ((value & 0xF800) >> 11) - 16;
                            int mansissa = value & 0x7FF;
                            extractedValue = (1 + mansissa / Math.Pow(2, 11)) * Math.Pow(2, exp);
                            break;

                        // parse the 16-bit Minimum and Maximum values if applicable for the current atrribute
                        // as specified in  ISO/IEC 19794-7:2007 section 5.2
                        case IsoIec19794ChannelAttribute.Minimum:
                        case IsoIec19794ChannelAttribute.Maximum:
                            if (channel == IsoIec19794Channel.R ||
                                channel == IsoIec19794Channel.E ||
                                channel == IsoIec19794Channel.A ||
                                channel == IsoIec19794Channel.F ||
                                channel == IsoIec19794Channel.DT ||
                                channel == IsoIec19794Channel.T ||
                                channel == IsoIec19794Channel.Z)
                            {
                                // R, E, A, F, DT, T and Z are unsigned, so the raw 0..65535 value
                                // is kept as it is.
                                extractedValue = value;
                            }
                            else
                            {
                                // Other channels are stored offset by 0x8000, so a raw 0x0000
                                // becomes -32768 and a raw 0x8000 becomes 0.
                                extractedValue = value - 0x8000;
                            }
                            break;

                        // parse the 16-bit Mean and StdDev values if applicable for the current atrribute
                        // as specified in  ISO/IEC 19794-7:2007 section 5.2
                        case IsoIec19794ChannelAttribute.Mean:
                            if (channel == IsoIec19794Channel.R ||
                                channel == IsoIec19794Channel.E ||
                                channel == IsoIec19794Channel.A ||
                                channel == IsoIec19794Channel.F ||
                                channel == IsoIec19794Channel.DT ||
                                channel == IsoIec19794Channel.T ||
                                channel == IsoIec19794Channel.Z)
                            {
                                extractedValue = value;
                            }
                            else
                            {
                                extractedValue = value - 0x8000;
                            }
                            break;

                        case IsoIec19794ChannelAttribute.StdDev:
                            // StdDev is read unsigned for every channel, unlike Mean.
                            extractedValue = value;
                            break;

                        // parse the 16-bit Const value as specified in  ISO/IEC 19794-7:2007 section 5.2
                        case IsoIec19794ChannelAttribute.Const:
                            extractedValue = value;
                            break;

                        // there can be RFU attributes
                        case IsoIec19794ChannelAttribute.RFU:
                        case IsoIec19794ChannelAttribute.LinearComponentRemoved:
                            // These attributes still consume their two bytes, but they are stored
                            // as 0 and the raw value is lost.
                            break;

                        default:
                            throw new IsoIec19794Exception(string.Format("Unknown channel attribute ({0}) encountered!", attribute));
                    }

                    length += 2;
                    // Dictionary.Add cannot see duplicates here, because each bit index is visited
                    // once.
                    description.Attributes.Add(attribute, extractedValue);
                }
            }

            return description;
        }

        /// <summary>
        /// Returns bytes representing of this channel description as defined in
        /// ISO/IEC 19794-7:2007 .
        /// </summary>
        /// 
        /// <returns>Sample packet as bytes.</returns>
        public byte[] ToBytes()
        {
            // The mask is built from the keys alone, so it always matches the fields written below
            // in the same bit 7 to 0 order.
            byte attributePresentenceIndicator = 0;
            for (int i = 7; i >= 0; i--)
            {
                IsoIec19794ChannelAttribute attribute = (IsoIec19794ChannelAttribute)i;

                if (Attributes.ContainsKey(attribute))
                {
                    attributePresentenceIndicator |= (byte)(1 << i);
                }
            }

            using (MemoryStream stream = new MemoryStream())
            {
                stream.WriteByte(attributePresentenceIndicator);

                // go through the attributes
                for (int i = 7; i >= 0; i--)
                {
                    IsoIec19794ChannelAttribute attribute = (IsoIec19794ChannelAttribute)i;

                    // if this attribute is present, then write it
                    if (Attributes.ContainsKey(attribute))
                    {
                        double value = Attributes[attribute];
                        double writtenValue = 0;

                        switch (attribute)
                        {
                            // write the 16-bit Scaling Value as defined in  ISO/IEC 19794-7:2007 section 5.2
                            case IsoIec19794ChannelAttribute.ScalingValue:
                                // The value must be greater than 0; Log of 0 or a negative value
                                // yields -Infinity or NaN. Exponents outside -16..15 do not fit
                                // the 5-bit field. Example: 1.5 gives exponent 0 and mantissa (1.5
                                // - 1) * 2048 = 1024, so the field is 0x8400.
                                int exponent = (int)Math.Floor(Math.Log(value, 2));
                                short mantissa = (short)(((value / Math.Pow(2, exponent)) - 1) * 2048);

                                writtenValue = (exponent + 16) << 11;
                                writtenValue += (mantissa & 0x7FF);
                                break;

                            // write the 16-bit Minimum and Maximum values if applicable for the current atrribute
                            // as specified in  ISO/IEC 19794-7:2007 section 5.2
                            case IsoIec19794ChannelAttribute.Minimum:
                            case IsoIec19794ChannelAttribute.Maximum:
                                if (Channel == IsoIec19794Channel.R ||
                                    Channel == IsoIec19794Channel.E ||
                                    Channel == IsoIec19794Channel.A ||
                                    Channel == IsoIec19794Channel.F ||
                                    Channel == IsoIec19794Channel.DT ||
                                    Channel == IsoIec19794Channel.T ||
                                    Channel == IsoIec19794Channel.Z)
                                {
                                    writtenValue = value;
                                }
                                else
                                {
                                    // This reverses the read-side offset, so -32768 is written as
                                    // 0 and 32767 as 0xFFFF.
                                    writtenValue = value + 0x8000;
                                }
                                break;

                            // write the 16-bit Mean and StdDev values if applicable for the current atrribute
                            // as specified in  ISO/IEC 19794-7:2007 section 5.2
                            case IsoIec19794ChannelAttribute.Mean:
                                if (Channel == IsoIec19794Channel.R ||
                                    Channel == IsoIec19794Channel.E ||
                                    Channel == IsoIec19794Channel.A ||
                                    Channel == IsoIec19794Channel.F ||
                                    Channel == IsoIec19794Channel.DT ||
                                    Channel == IsoIec19794Channel.T ||
                                    Channel == IsoIec19794Channel.Z)
                                {
                                    writtenValue = value;
                                }
                                else
                                {
                                    writtenValue = value + 0x8000;
                                }
                                break;

                            case IsoIec19794ChannelAttribute.StdDev:
                                writtenValue = value;
                                break;

                            // write the 16-bit Const value as specified in  ISO/IEC 19794-7:2007 section 5.2
                            case IsoIec19794ChannelAttribute.Const:
                                writtenValue = value;
                                break;

                            // there can be RFU attributes
                            case IsoIec19794ChannelAttribute.RFU:
                            case IsoIec19794ChannelAttribute.LinearComponentRemoved:
                                break;

                            default:
                                throw new IsoIec19794Exception(string.Format("Unknown channel attribute ({0}) encountered!", attribute));
                        }

                        // The cast to short keeps the low 16 bits, so unsigned values above 32767
                        // still produce the right two bytes; a fractional value is truncated.
                        stream.WriteByte(BitBuffer.HiByte((short)(int)writtenValue));
                        stream.WriteByte(BitBuffer.LoByte((short)(int)writtenValue));
                    }
                }

                return stream.ToArray();
            }
        }
    }
}
