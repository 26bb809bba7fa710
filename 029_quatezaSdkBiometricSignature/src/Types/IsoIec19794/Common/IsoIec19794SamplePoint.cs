/*
 * Reads and writes one sample point as a run of two-byte big-endian words, one per channel,
 * visiting channel indices from 15 down to 0. FromBytes takes the channels to read from the
 * channel descriptions, while ToBytes writes whichever channels Properties holds, so the two
 * round-trip only when those sets match. The listed channels stay unsigned in 0 to 65535; every
 * other channel is stored as value + 32768 and read back into -32768 to 32767.
 */
namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common
{
    using System;
    using System.Collections.Generic;
    using quateza.Sdk.Biometric.Signature.Types.Signature;

    public class IsoIec19794SamplePoint
    {
        // - members

        // --- public

        public Dictionary<IsoIec19794Channel, int> Properties;

        // - methods

        // --- public

        public static IsoIec19794SamplePoint FromBytes(Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> channels, byte[] isoData, int offset, out int length)
        {
            var result = new IsoIec19794SamplePoint { Properties = new Dictionary<IsoIec19794Channel, int>(), };
            // length ends at 2 bytes per described channel, and channels whose description has a
            // Const attribute are read here too.
            length = 0;

            // Iterate through the channes in reversed order
            for (var i = 15; i >= 0; i--)
            {
                var channel = (IsoIec19794Channel)i;
                if (channels.ContainsKey(channel))
                {
                    // Read two bytes from the iso data
                    var encoded = (isoData[offset + length] << 8) | isoData[offset + length + 1];
                    if (channel is IsoIec19794Channel.T or IsoIec19794Channel.DT or IsoIec19794Channel.F or IsoIec19794Channel.Z or
                                   IsoIec19794Channel.A or IsoIec19794Channel.E or IsoIec19794Channel.R)
                    {
                        result.Properties.Add(channel, encoded);
                    }
                    else
                    {
                        result.Properties.Add(channel, encoded - 32768);
                    }

                    length += 2;
                }
            }

            return result;
        }

        public Byte[] ToBytes()
        {
            using (var stream = new System.IO.MemoryStream())
            {
                // Iterate through the channes in reversed order
                for (var i = 15; i >= 0; i--)
                {
                    var channel = (IsoIec19794Channel)i;
                    if (Properties.ContainsKey(channel))
                    {
                        int encoded;
                        if (channel is IsoIec19794Channel.T or IsoIec19794Channel.DT or IsoIec19794Channel.F or IsoIec19794Channel.Z or
                                       IsoIec19794Channel.A or IsoIec19794Channel.E or IsoIec19794Channel.R)
                        {
                            encoded = Properties[channel];
                        }
                        else
                        {
                            // E.g. -100 becomes 32668 and is written as 0x7F 0x9C; the (short)
                            // cast below keeps the low 16 bits, so unsigned values above 32767
                            // still write the right two bytes.
                            encoded = (int)(Properties[channel]) + 32768;
                        }

                        stream.WriteByte(BitBuffer.HiByte((short)encoded));
                        stream.WriteByte(BitBuffer.LoByte((short)encoded));
                    }
                }

                return stream.ToArray();
            }
        }
    }
}
