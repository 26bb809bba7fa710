/*
 * Converts an ISO/IEC 19794-7:2007 signature record between a byte array and an object. FromBytes
 * checks the detected version and reads the channel table right after the shared base header. It
 * then reads one reserved byte and hands the remaining bytes to the body parser, together with the
 * parsed channels and the offset. ToBytes writes the same parts in the same order: the format
 * identifier, the Version1 identifier bytes, the channels, the reserved byte and the body bytes.
 * Validate needs both Channels and Body set before it delegates the channel and sample check.
 */
using quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common;

namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.v2007 {
    using System.Collections.Generic;
    using System.IO;

    public class IsoIec19794v2007Signature {

        public IsoIec19794v2007Body Body;
        public Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> Channels;

        /// <summary>
        ///     Additional padding, default value must be all bits zero.
        /// </summary>
        public byte Reserved;

        public IsoIec19794v2007Signature() {
            Reserved = 0;
        }

 

        /// <summary>
        ///     Deserializes a biometric signature from it's binary format.
        /// </summary>
        /// <param name="isoBytes"></param>
        /// <returns></returns>
        public static IsoIec19794v2007Signature FromBytes(byte[] isoBytes) {
            int offset;

            if (IsoIec19794VersionSelector.DetectVersion(isoBytes) != IsoIec19794Versions.IsoIec19794V2007)
                throw new IsoIec19794Exception(StringResourceCache.GetCachedString(-1440392370));

            var signature = new IsoIec19794v2007Signature();

            // Channel parsing starts right after the base header; ReadChannels takes the offset by
            // reference and leaves it just past the channel table.
            offset = IsoIec19794VersionSelector.BaseHeaderLength;

            signature.Channels = IsoIec19794BinaryWriter.ReadChannels(isoBytes, ref offset);
            // The one byte after the channel table is the reserved byte; moving the offset by one
            // makes the body start right after it.
            signature.Reserved = isoBytes[offset];
            offset++;
            signature.Body = IsoIec19794v2007Body.FromBytes(signature.Channels, isoBytes, offset);
            return signature;
        }

        /// <summary>
        ///     Validation.
        /// </summary>
        public void Validate() {
            if (Channels == null)
                throw new IsoIec19794Exception(StringResourceCache.GetCachedString(-1440392362));

            if (Body == null)
                throw new IsoIec19794Exception(StringResourceCache.GetCachedString(-1440394052));

            // Both null checks must come first, because Body.SamplePoints would throw on a null
            // Body.
            IsoIec19794Validator.Validate(Channels, Body.SamplePoints);
        }

        /// <summary>
        ///     Serialized the ISO/IEC 19794-7:2007 biometric signature to its binary format.
        /// </summary>
        /// <returns></returns>
        public byte[] ToBytes() {
            byte[] bytes;
            using (var mem = new MemoryStream()) {
                mem.Write(IsoIec19794VersionSelector.FormatIdentifierBytes, 0, IsoIec19794VersionSelector.FormatIdentifierBytes.Length);
                mem.Write(IsoIec19794VersionSelector.Version1IdentifierBytes, 0, IsoIec19794VersionSelector.Version1IdentifierBytes.Length);
                IsoIec19794BinaryWriter.WriteChannels(mem, Channels);
                mem.WriteByte(Reserved);
                // Call Validate first: a null Body throws here, after the header has already been
                // written into the stream.
                bytes = Body.ToBytes();
                mem.Write(bytes, 0, bytes.Length);
                return mem.ToArray();
            }
        }
    }
}
