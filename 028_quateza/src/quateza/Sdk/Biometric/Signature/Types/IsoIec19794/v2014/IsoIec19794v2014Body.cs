/*
 * Holds one ISO/IEC 19794-7:2014 representation block and converts it to and from bytes. FromBytes
 * reads at an offset passed by reference, so a caller can parse blocks one after another. It skips
 * a 4-byte length, then reads the capture time, the device technology, vendor id and type id, and
 * a count-prefixed list of 5-byte quality blocks. Next come the channel table, the sample packets
 * read against those channels and a ushort-prefixed extended data block. ToBytes writes the same
 * fields in the same order, then prefixes them with a uint length that counts its own 4 bytes.
 */
using quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common;

namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.v2014 {
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Representation of the ISO/IEC 19794-7:2014 Signature representation
    /// </summary>
    public class IsoIec19794v2014Body
    {
        public byte CaptureDeviceTechnology;
    
        public short CaptureDeviceVendorId;
        public short CaptureDeviceTypeId;

        public Nullable<DateTime> CaptureTimeUtc;

        /// <summary>
        ///     Optional, consisting a minimum of 0 and a maximum of 255 Quality Information blocks. Each block is assumed to be 5 bytes long.
        /// </summary>
        public List<byte[]> QualityBlocks;

        /// <summary>
        /// Size restrictions given in ISO/IEC 19794-7:2014
        /// </summary>
        public const int QualityBlockLength = 5;

        /// <summary>
        ///     Dictionary holding the signature <code>IsoIec19794Channel</code> as keys, and <code>IsoIec19794ChannelDescription</code> as values.
        /// </summary>
        public Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> Channels;

        /// <summary>
        ///     Holds signature points (<code>IsoIec19794SamplePoint</code>) of the signature.
        /// </summary>
        public List<IsoIec19794SamplePoint> SamplePoints;

        /// <summary>
        ///     Extended data block with unspecified length which may be used by vendors.
        /// </summary>
        public byte[] ExtendedData;


        public IsoIec19794v2014Body() {
            CaptureDeviceTechnology = 0;
            CaptureDeviceVendorId = 0;
            CaptureDeviceTypeId = 0;
        }

        /// <summary>
        ///     Validation.
        /// </summary>
        public void Validate() {
            IsoIec19794Validator.Validate(Channels, SamplePoints);
        }

        public static IsoIec19794v2014Body FromBytes(byte[] isoBytes, ref int offset) {
            // Skips the 4-byte block length without checking it; the reads that follow set the
            // field positions.
            offset = offset + 4;


            // ReadDateTimeUtc moves the offset itself. The device fields after it are read at
            // fixed positions from that offset: technology at +0, vendor id at +1 and type id at
            // +3.
            var capturedTimeUtc = IsoIec19794BinaryWriter.ReadDateTimeUtc(isoBytes, ref offset);
            var bdy = new IsoIec19794v2014Body();
            bdy.CaptureTimeUtc = capturedTimeUtc;
            bdy.CaptureDeviceTechnology = isoBytes[offset];
            bdy.CaptureDeviceVendorId = IsoIec19794BinaryWriter.ReadShort(isoBytes, offset + 1);
            bdy.CaptureDeviceTypeId = IsoIec19794BinaryWriter.ReadShort(isoBytes, offset + 3);

            bdy.QualityBlocks = new List<byte[]>();
            // Moves past the 5 device bytes (1 + 2 + 2) to the quality block count.
            offset = offset + 5;
            // The count is one byte, so it holds 0 to 255 blocks. Each block is copied as exactly
            // 5 bytes, so a count of 2 uses 1 + 10 bytes.
            var noQBlocks = isoBytes[offset];
            offset = offset + 1;
            for (var i = 0; i < noQBlocks; i++) {
                var b = new byte[5];
                Array.Copy(isoBytes, offset, b, 0, 5);
                offset = offset + 5;
                bdy.QualityBlocks.Add(b);
            }

            bdy.Channels = IsoIec19794BinaryWriter.ReadChannels(isoBytes, ref offset);
            // Sample packets are read after the channel table because the reader needs the channel
            // dictionary just parsed.
            bdy.SamplePoints = IsoIec19794BinaryWriter.ReadSignaturePackets(isoBytes, bdy.Channels, ref offset);

            // A length of 0 gives an empty ExtendedData array, not null, and the offset stays just
            // past the 2-byte length.
            var dataLength = IsoIec19794BinaryWriter.ReadUshort(isoBytes, offset);
            offset = offset + 2;
            bdy.ExtendedData = new byte[dataLength];
            if (dataLength > 0) {
                Array.Copy(isoBytes, offset, bdy.ExtendedData, 0, bdy.ExtendedData.Length);
                offset = offset + dataLength;
            }

            return bdy;
        }

        public byte[] ToBytes() {
            using (var sigBody = new MemoryStream()) {
                IsoIec19794BinaryWriter.WriteDateTimeUtc(sigBody, CaptureTimeUtc);
                sigBody.WriteByte(CaptureDeviceTechnology);
                IsoIec19794BinaryWriter.WriteShort(sigBody, CaptureDeviceVendorId);
                IsoIec19794BinaryWriter.WriteShort(sigBody, CaptureDeviceTypeId);

                // The count is stored as a single byte, which matches the 0 to 255 limit in the
                // QualityBlocks comment.
                sigBody.WriteByte((byte) QualityBlocks.Count);
                foreach (var q in QualityBlocks) {
                    // Each block must be exactly QualityBlockLength bytes, or serialization stops
                    // with an exception; FromBytes reads them as fixed 5-byte pieces.
                    if (q.Length != QualityBlockLength)
                        throw new ApplicationException(StringResourceCache.GetCachedString(-1440394106));
                    sigBody.Write(q, 0, q.Length);
                }

                IsoIec19794BinaryWriter.WriteChannels(sigBody, Channels);
                IsoIec19794BinaryWriter.WriteSignaturePackets(sigBody, SamplePoints);
                IsoIec19794BinaryWriter.WriteUshort(sigBody, (ushort) ExtendedData.Length);
                if (ExtendedData.Length > 0)
                    sigBody.Write(ExtendedData, 0, ExtendedData.Length);

                var bodyBytes = sigBody.ToArray();

                using (var mem = new MemoryStream()) {
                    // The length prefix counts its own 4 bytes, so a 60-byte body is written as 64
                    // followed by the 60 bytes. These are the 4 bytes that FromBytes skips.
                    IsoIec19794BinaryWriter.WriteUint(mem, (uint) bodyBytes.Length + 4);
                    mem.Write(bodyBytes, 0, bodyBytes.Length);
                    return mem.ToArray();
                }
            }
        }
    }
}
