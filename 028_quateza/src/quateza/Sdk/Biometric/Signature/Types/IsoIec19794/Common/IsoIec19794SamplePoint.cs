using System.Collections.Generic;
using System.IO;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common
{
    /// <summary>
    /// Sample point within an ISO/IEC 19794 file as defined in
    /// ISO/IEC 19794-7:2007 and ISO/IEC 19794-7:2014.
    /// </summary>
    public class IsoIec19794SamplePoint
    {
        /// <summary>
        /// Property collection of this sample point.
        /// </summary>
        public Dictionary<IsoIec19794Channel, int> Properties;

        /// <summary>
        /// Parses a sample point from bytes.
        /// </summary>
        /// 
        /// <param name="channels">List of available channels that define the size and contents of a sample point.</param>
        /// <param name="isoData">ISO/IEC file countaining the channels and the sample point.</param>
        /// <param name="offset">Offset where the sample point starts inside the ISO/IEC file.</param>
        /// <param name="length">Size of the sample point in bytes, if parsing was successfull.</param>
        ///
        /// <returns>Sample point in object form.</returns>
        public static IsoIec19794SamplePoint FromBytes(Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> channels, byte[] isoData, int offset, out int length)
        {
            IsoIec19794SamplePoint point = new IsoIec19794SamplePoint()
            {
                Properties = new Dictionary<IsoIec19794Channel, int>()
            };

            length = 0;

            // go through all channels from left to right in order to read them in the order
            // defined by ISO/IEC 19794-7:2007 section 5.2
            for (int i = 15; i >= 0; i--)
            {
                // Channels are visited from bit 15 down to 0, and a sample's field order depends
                // on this; it must match ToBytes and the channel description order.
                IsoIec19794Channel channel = (IsoIec19794Channel)i;

                // if the channel is defined, then parse the properties
                if (channels.ContainsKey(channel))
                {
                    // Every described channel takes two bytes per point, including those marked
                    // Const, so the channels dictionary alone fixes the point size.
                    int rawValue = (isoData[offset + length] << 8) | isoData[offset + length + 1];

                    // if we have a channel that is stored without offset
                    if (channel == IsoIec19794Channel.R ||
                                    channel == IsoIec19794Channel.E ||
                                    channel == IsoIec19794Channel.A ||
                                    channel == IsoIec19794Channel.F ||
                                    channel == IsoIec19794Channel.DT ||
                                    channel == IsoIec19794Channel.T ||
                                    channel == IsoIec19794Channel.Z)
                    {
                        point.Properties.Add(channel, rawValue);
                    }
                    else
                    {
                        // Signed channels are stored with a 0x8000 bias, so a raw value of 0x7FFF
                        // reads as -1.
                        point.Properties.Add(channel, rawValue - 0x8000);
                    }

                    // On return, length equals twice the number of described channels.
                    length += 2;
                }
            }

            return point;
        }

        /// <summary>
        /// Returns bytes representing of this sample point as defined in
        /// ISO/IEC 19794-7:2007 or ISO/IEC 19794-7:2014.
        /// </summary>
        /// 
        /// <returns>Sample packet as bytes.</returns>
        public byte[] ToBytes()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // write the sample point properties in the ISO/IEC defined order so that
                // they can be read it in the same order later on
                for (int i = 15; i >= 0; i--)
                {
                    IsoIec19794Channel channel = (IsoIec19794Channel)i;

                    // Only the point's own properties are written, so a point whose keys differ
                    // from the channel descriptions produces a record of a different size than the
                    // reader expects.
                    if (Properties.ContainsKey(channel))
                    {
                        int valueToWrite;

                        if (channel == IsoIec19794Channel.R ||
                                    channel == IsoIec19794Channel.E ||
                                    channel == IsoIec19794Channel.A ||
                                    channel == IsoIec19794Channel.F ||
                                    channel == IsoIec19794Channel.DT ||
                                    channel == IsoIec19794Channel.T ||
                                    channel == IsoIec19794Channel.Z)
                        {
                            valueToWrite = Properties[channel];
                        }
                        else
                        {
                            // The bias is added back; valid input in -32768..32767 maps to
                            // 0..65535, which the short cast then truncates to 16 bits.
                            valueToWrite = (int)Properties[channel] + 0x8000;
                        }

                        stream.WriteByte(BitBuffer.HiByte((short)valueToWrite));
                        stream.WriteByte(BitBuffer.LoByte((short)valueToWrite));
                    }
                }

                return stream.ToArray();
            }
        }

    }
}
