/*
 * Holds one sample's channel values and converts them to and from big-endian 16-bit words.
 * FromBytes reads one word for each channel the header declares, walking channel indexes from 15
 * down to 0, and reports how many bytes it used so the caller can move to the next sample. ToBytes
 * writes words in the same index order, but for the channels present in Properties.
 */
namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794
{
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;

    public class SamplePoint
    {
        /// <summary>
        /// R, EL, AZ, F, DT, T and Z keep their raw unsigned value. Every other channel is stored
        /// shifted into the signed range.
        /// </summary>
        public Dictionary<Channel, int> Properties;

        /// <summary>
        /// length starts at 0 and grows by 2 for each declared channel. Example: a header declaring
        /// X, Y, T and F gives a length of 8. isoData must hold that many bytes from offset, or the
        /// array access throws.
        /// </summary>
        public static SamplePoint FromBytes(BdbHeader header, byte[] isoData, int offset, out int length) 
        {
            SamplePoint ret =
                new SamplePoint()
                {
                    Properties = new Dictionary<Channel, int>(),
                };

            length = 0;

            for (int i = 15; i >= 0; i--)
            {
                Channel channel = (Channel)i;

                if (header.Channels.ContainsKey(channel))
                {
                    // High byte first. Example: bytes 0x01 0x2C give 300.
                    int val = (isoData[offset + length] << 8) | isoData[offset + length + 1];

                    switch (channel)
                    {
                        case Channel.R:
                        case Channel.EL:
                        case Channel.AZ:
                        case Channel.F:
                        case Channel.DT:
                        case Channel.T:
                        case Channel.Z:
                            ret.Properties.Add(channel, val);
                            break;
                        default:
                            // Offset-binary decoding: a raw 32768 becomes 0, a raw 0 becomes
                            // -32768, and a raw 65535 becomes 32767.
                            ret.Properties.Add(channel, val - 32768);
                            break;
                    }

                    length += 2;
                }
            }

            return ret;
        }

        /// <summary>
        /// Iterates Properties rather than the header. A channel missing from Properties therefore
        /// writes no bytes, and the output lines up with FromBytes only when both hold the same
        /// channel set.
        /// </summary>
        public byte[] ToBytes()
        {
            using (MemoryStream bytes = new MemoryStream())
            {
                for (int i = 15; i >= 0; i--)
                {
                    Channel ch = (Channel)i;
                    if (Properties.ContainsKey(ch))
                    {
                        int val;
                        switch (ch)
                        {
                            case Channel.R:
                            case Channel.EL:
                            case Channel.AZ:
                            case Channel.F:
                            case Channel.DT:
                            case Channel.T:
                            case Channel.Z:
                                val = Properties[ch];
                                break;
                            default:
                                // Undoes the decoding shift: -32768 becomes 0 and is written as
                                // 0x00 0x00, and 0 is written as 0x80 0x00.
                                val = Properties[ch] + 32768;
                                break;
                        }
                        bytes.WriteByte((byte)((val >> 8) & 0xFF));
                        bytes.WriteByte((byte)(val & 0xFF));
                    }
                }

                return bytes.ToArray();
            }
        }
    }
}
