using System;
using System.Collections.Generic;
using System.IO;
using quateza.Sdk.Utilities;

namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794
{
    /// <summary>
    /// Contains and represents the header of a biometric data block.
    /// </summary>
    public class BdbHeader
    {
        #region Static Members

        /// <summary>
        /// The format identifier that was used in the .NET implementation of dynamic signature verification as well as STC's SLEd, in the
        /// given case it is <c>SDI\0</c>.
        /// </summary>
        /// <value>The byte array representation of <c>SDI\0</c>.</value>
        public static readonly byte[] ExpectedFormatIdentifier = new byte[] { 0x53, 0x44, 0x49, 0x00 };

        /// <summary>
        /// The version number that was used in the .NET implementation of dynamic signature verification as well as STC's SLEd, in the
        /// given case it is <c> 10\0</c>.
        /// </summary>
        /// <value>The byte array representation of <c> 10\0</c>.</value>
        public static readonly byte[] ExpectedVersionNumber = new byte[] { 0x20, 0x31, 0x30, 0x00 };

        #endregion

        /// <summary>
        /// Format identifier of the biometric data block.
        /// </summary>
        public byte[] FormatIdentifier;

        /// <summary>
        /// Version number of the biometric data block.
        /// </summary>
        public byte[] VersionNumber;

        /// <summary>
        /// Channels included in the biometric data block.
        /// </summary>
        public Dictionary<Channel, ChannelDescription> Channels;

        /// <summary>
        /// Reserved flags.
        /// </summary>
        public byte Reserved;

        /// <summary>
        /// Initializes a new instance of the <see cref="BdbHeader"/> class, then the values of format identifier and version number are set
        /// according to ISO/IEC 19794-1:3.1 and ISO/IEC 19794-7.
        /// </summary>
        public BdbHeader()
        {
            // Fresh arrays equal to ExpectedFormatIdentifier and ExpectedVersionNumber, so an
            // instance built here does not share the static arrays.
            FormatIdentifier = new byte[] { 0x53, 0x44, 0x49, 0x00 };
            VersionNumber = new byte[] { 0x20, 0x31, 0x30, 0x00 };
            Channels = new Dictionary<Channel, ChannelDescription>();
            Reserved = 0;
        }

        /// <summary>
        /// Constructs a <see cref="BdbHeader"/> from a byte array.
        /// </summary>
        /// <param name="isoBytes">Biometric data block data.</param>
        /// <param name="length">Length of the header (output parameter).</param>
        /// <returns>The constructed <see cref="BdbHeader"/> object.</returns>
        public static BdbHeader FromBytes(byte[] isoBytes, out int length)
        {
            if (isoBytes == null)
            {
                throw new ArgumentNullException("isoBytes");
            }

            // Only the fixed 8 identifier bytes are checked against the array length here.
            if (isoBytes.Length < ExpectedFormatIdentifier.Length + ExpectedVersionNumber.Length)
            {
                throw new IsoIec19794Exception("Array is too short.");
            }

            var result = new BdbHeader();
            for (int i = 0; i < ExpectedFormatIdentifier.Length; ++i)
            {
                if (ExpectedFormatIdentifier[i] != isoBytes[i])
                {
                    throw new IsoIec19794Exception("Invalid or unknown format identifier.");
                }
            }
            result.FormatIdentifier = ExpectedFormatIdentifier;

            for (int i = 0; i < ExpectedVersionNumber.Length; ++i)
            {
                if (ExpectedVersionNumber[i] != isoBytes[i + ExpectedFormatIdentifier.Length])
                {
                    throw new IsoIec19794Exception("Invalid or unknown version number.");
                }
            }
            result.VersionNumber = ExpectedVersionNumber;

            length = ExpectedFormatIdentifier.Length + ExpectedVersionNumber.Length;

            result.Channels = new Dictionary<Channel, ChannelDescription>();
            // Big-endian. Bit i marks Channel i. For example, 0xC000 selects channels 15 and 14.
            var propertyFlags = isoBytes[length] << 8 | isoBytes[length + 1];
            length += 2;

            // Descriptions are stored in descending bit order, and each one's byte length is known
            // only after parsing it. That is why the offset advances one description at a time.
            for (int i = 15; i >= 0; i--)
            {
                if ((propertyFlags & (1 << i)) != 0)
                {
                    Channel channelFlag = (Channel)i;
                    int channelFlagsLength;
                    // The channel is passed in because it decides whether Minimum, Maximum and
                    // Mean are read as signed.
                    var channelFlags = ChannelDescription.FromBytes(channelFlag, isoBytes, length,
                                                                          out channelFlagsLength);
                    length += channelFlagsLength;
                    result.Channels.Add(channelFlag, channelFlags);
                }
            }
            result.Reserved = isoBytes[length];
            length += 1;

            return result;
        }

        /// <summary>
        /// Converts this instance of a <see cref="BdbHeader"/> into its byte array representation.
        /// </summary>
        /// <returns>Byte array representation of the header.</returns>
        public byte[] ToBytes()
        {
            using (var stream = new MemoryStream())
            {
                stream.Write(FormatIdentifier, 0, FormatIdentifier.Length);
                stream.Write(VersionNumber, 0, VersionNumber.Length);

                short propertyFlags = 0;
                // Only channel keys 0 to 15 can be flagged or written.
                for (int i = 15; i >= 0; --i)
                {
                    if (Channels.ContainsKey((Channel)i))
                    {
                        propertyFlags |= (short)(1 << i);
                    }
                }
                stream.WriteByte(ByteHelper.Hi(propertyFlags));
                stream.WriteByte(ByteHelper.Lo(propertyFlags));

                // Descriptions are written in the same descending order in which FromBytes reads
                // them.
                for (int i = 15; i >= 0; --i)
                {
                    if (Channels.ContainsKey((Channel)i))
                    {
                        var channelFlags = Channels[(Channel)i];
                        var channelFlagsBytes = channelFlags.ToBytes();
                        stream.Write(channelFlagsBytes, 0, channelFlagsBytes.Length);
                    }
                }

                stream.WriteByte(Reserved);

                return stream.ToArray();
            }
        }
    }
}
