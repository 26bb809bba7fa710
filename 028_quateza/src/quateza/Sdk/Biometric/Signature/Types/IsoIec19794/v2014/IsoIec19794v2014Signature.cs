/*
 * Represents a whole ISO/IEC 19794-7:2014 record: a general header followed by representation
 * blocks. FromBytes checks the version and compares the total length field with the real array
 * size. It then reads the block count and the certification flag and parses each block from
 * HeaderLength on, passing one offset through IsoIec19794v2014Body.FromBytes. ToBytes serializes
 * every block first, so the total length is known before the header is written. Validate needs at
 * least one block and validates each one.
 */
using System.Collections.Generic;
using quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common;

namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.v2014
{
    using System;
    using System.IO;

    /// <summary>
    /// Representation of the ISO/IEC 19794-7:2014 biometric signature.
    /// </summary>
    public class IsoIec19794v2014Signature
    {

        /// <summary>
        /// Header length in bytes.
        /// </summary>
        public static readonly int HeaderLength = 15;

        /// <summary>
        /// Internal signing or sealing flag.
        /// </summary>
        public byte CertificationFlag;

        /// <summary>
        /// Signature representation.
        /// </summary>
        public List<IsoIec19794v2014Body> Body;

        public IsoIec19794v2014Signature()
        {
            CertificationFlag = 0;
        }

        /// <summary>
        ///     Deserializes a 2014 biometric signature from it's binary format.
        /// </summary>
        /// <param name="isoBytes"></param>
        /// <returns></returns>
        public static IsoIec19794v2014Signature FromBytes(byte[] isoBytes)
        {
            if (IsoIec19794VersionSelector.DetectVersion(isoBytes) != IsoIec19794Versions.IsoIec19794V2014)
                throw new IsoIec19794Exception(StringResourceCache.GetCachedString(-1440392370));

            var signature = new IsoIec19794v2014Signature
            {
                Body = new List<IsoIec19794v2014Body>()
            };

            // The total length is a uint placed right after the base header. Any mismatch with the
            // array size, such as truncated input, rejects the whole record.
            var totalL = IsoIec19794BinaryWriter.ReadUint(isoBytes, IsoIec19794VersionSelector.BaseHeaderLength);
            if (isoBytes.Length != totalL)
                throw new IsoIec19794Exception(StringResourceCache.GetCachedString(-1440393989));

            // The block count is a ushort at +4 and the flag a byte at +6, right after the 4-byte
            // total length.
            var noSigBlks = IsoIec19794BinaryWriter.ReadUshort(isoBytes, IsoIec19794VersionSelector.BaseHeaderLength + 4);
            signature.CertificationFlag = isoBytes[IsoIec19794VersionSelector.BaseHeaderLength + 6];

            // Blocks start at the fixed HeaderLength offset, not at a position worked out from the
            // fields just read.
            var offset = HeaderLength;
            for (var i = 0; i < noSigBlks; i++)
            {
                // The offset is passed by reference; each Body.FromBytes leaves it at the start of
                // the next block.
                signature.Body.Add(IsoIec19794v2014Body.FromBytes(isoBytes, ref offset));
            }

            return signature;
        }

        /// <summary>
        /// Validation.
        /// </summary>
        public void Validate()
        {
            // An empty list is rejected just like a null one.
            if ((Body == null) || (Body.Count <= 0))
                throw new IsoIec19794Exception(StringResourceCache.GetCachedString(-1440394052));

            foreach (var b in Body)
            {
                b.Validate();
            }
        }

        /// <summary>
        ///     Serialized the 2014 biometric signature to its binary format.
        /// </summary>
        /// <returns></returns>
        public byte[] ToBytes()
        {
            byte[] bytes;
            using (var mem = new MemoryStream())
            {
                //format and version header
                mem.Write(IsoIec19794VersionSelector.FormatIdentifierBytes, 0, IsoIec19794VersionSelector.FormatIdentifierBytes.Length);
                mem.Write(IsoIec19794VersionSelector.Version2IdentifierBytes, 0, IsoIec19794VersionSelector.Version2IdentifierBytes.Length);
                //remaining biometric 19794-7:2014 header
                uint totalL = (uint)HeaderLength; //will be rewritten
                // Blocks are buffered because their combined length has to be written before them.
                var tmpBdyHolder = new List<byte[]>();

                foreach (var b in Body)
                {
                    var bodyBytes = b.ToBytes();
                    totalL = totalL + (uint)bodyBytes.Length;
                    tmpBdyHolder.Add(bodyBytes);
                }

                IsoIec19794BinaryWriter.WriteUint(mem, totalL);
                // The block count is stored as a ushort.
                IsoIec19794BinaryWriter.WriteUshort(mem, (ushort)Body.Count);
                mem.WriteByte(CertificationFlag);

                foreach (var b in tmpBdyHolder)
                {
                    mem.Write(b, 0, b.Length);
                }

                bytes = mem.ToArray();
            }
            return bytes;
        }
    }
}
