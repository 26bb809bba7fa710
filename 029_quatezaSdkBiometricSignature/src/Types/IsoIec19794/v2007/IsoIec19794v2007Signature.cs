using System.Collections.Generic;
using System.IO;

namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.v2007
{
    /// <summary>
    /// ISO/IEC 19794-7-2007
    /// </summary>
    public class IsoIec19794v2007Signature
    {
        public IsoIec19794v2007Body Body;

        public Dictionary<Common.IsoIec19794Channel, Common.IsoIec19794ChannelDescription> Channels;

        public byte Reserved;

        public IsoIec19794v2007Signature()
        {
            this.Reserved = 0;
        }

        public static IsoIec19794v2007Signature FromBytes(byte[] isoBytes)
        {
            int offset;
            if(IsoIec19794VersionSelector.DetectVersion(isoBytes) != IsoIec19794Versions.IsoIec19794V2007)
            {
                throw new IsoIec19794Exception("The sample data doesn't look like a v2007 signature");
            }

            var ret = new IsoIec19794v2007Signature();

            offset = IsoIec19794VersionSelector.BaseHeaderLength;

            // The channel definitions come right after the base header and decide how the body's
            // sample points are read.
            ret.Channels = Common.IsoIec19794BinaryWriter.ReadChannels(isoBytes, ref offset);
            // A single reserved byte sits between the channel definitions and the body. Reads and
            // writes must keep that order.
            ret.Reserved = isoBytes[offset];
            offset++;
            ret.Body = IsoIec19794v2007Body.FromBytes(ret.Channels, isoBytes, offset);

            return ret;
        }

        public void Validate()
        {
            if(Channels == null)
            {
                throw new IsoIec19794Exception("Need to give a valid channel definition");
            }

            if(Body == null)
            {
                throw new IsoIec19794Exception("Need to give a valid body");
            }

            Common.IsoIec19794Validator.Validate(Channels, Body.SamplePoints);
        }

        /// <summary>
        /// Body and Channels must be set, so call Validate first. The v2007 edition is written with
        /// the Version1 identifier.
        /// </summary>
        public byte[] ToBytes()
        {
            byte[] bytes;
            using(var stream = new MemoryStream())
            {
                stream.Write(IsoIec19794VersionSelector.FormatIdentifierBytes, 0,
                    IsoIec19794VersionSelector.FormatIdentifierBytes.Length);
                stream.Write(IsoIec19794VersionSelector.Version1IdentifierBytes, 0,
                    IsoIec19794VersionSelector.Version1IdentifierBytes.Length);
                Common.IsoIec19794BinaryWriter.WriteChannels(stream, Channels);
                stream.WriteByte(Reserved);
                bytes = Body.ToBytes();
                stream.Write(bytes, 0, bytes.Length);
                return stream.ToArray();
            }
        }
    }
}
