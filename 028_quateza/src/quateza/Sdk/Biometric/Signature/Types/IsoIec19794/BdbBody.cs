using System;
using System.Collections.Generic;
using System.IO;
using quateza.Sdk.Utilities;

namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794
{
    /// <summary>
    /// Contains and represents the body of a biometric data block.
    /// </summary>
    public class BdbBody
    {
        /// <summary>
        /// Extended data. Should return <c>null</c> if the body contains no extended data.
        /// </summary>
        public byte[] ExtendedData;

        /// <summary>
        /// The digitizer sample points (sample value dependent; depend on the digitizer scope and the size of the digitizer).
        /// </summary>
        public List<SamplePoint> SamplePoints;

        /// <summary>
        /// Constructs a <see cref="BdbBody"/> from a byte array.
        /// </summary>
        /// <param name="header">Biometric data header object.</param>
        /// <param name="isoBytes">Biometric data block data.</param>
        /// <param name="offset">Offset of the body within the byte array.</param>
        /// <returns>The constructed <see cref="BdbBody"/> object.</returns>
        public static BdbBody FromBytes(BdbHeader header, byte[] isoBytes, int offset)
        {
            if (isoBytes == null)
            {
                throw new ArgumentNullException("isoBytes");
            }
            // Layout: one flag byte, a 3-byte big-endian sample count, the samples, then, if
            // flagged, a 2-byte big-endian length followed by that many bytes of extended data.
            // offset must point just past the header.
            var result = new BdbBody {SamplePoints = new List<SamplePoint>()};
            // Any non-zero flag byte counts as extended data being present. Without it,
            // ExtendedData stays null.
            var hasExtendedData = isoBytes[offset] != 0;
            offset += 1;
            // The count is 24 bits, so at most 16,777,215 samples.
            var samplePointCount = isoBytes[offset] << 16 | isoBytes[offset + 1] << 8 | isoBytes[offset + 2];
            offset += 3;

            for (var i = 0; i < samplePointCount; i++)
            {
                int length; 
                // The size of each sample depends on the header's channels, so the header must be
                // the one this body was written with.
                result.SamplePoints.Add(SamplePoint.FromBytes(header, isoBytes, offset, out length));
                offset += length;
            }

            if (hasExtendedData)
            {
                var extendedDataLength = isoBytes[offset] << 8 | isoBytes[offset + 1];
                offset += 2;
                result.ExtendedData = new byte[extendedDataLength];
                Array.Copy(isoBytes, offset, result.ExtendedData, 0, extendedDataLength);
            }

            return result;
        }

        /// <summary>
        /// Converts this instance of a <see cref="BdbBody"/> into its byte array representation.
        /// </summary>
        /// <returns>Byte array representation of the body.</returns>
        public byte[] ToBytes()
        {
            using (var stream = new MemoryStream())
            {
                // An empty ExtendedData array writes flag 0, so it reads back as null.
                stream.WriteByte(ExtendedData != null && ExtendedData.Length > 0 ? (byte)1 : (byte)0);
                // Only the low 24 bits of Count are written, so the list must stay below 2^24 to
                // round-trip.
                stream.WriteByte((byte)(SamplePoints.Count >> 16));
                stream.WriteByte((byte)(SamplePoints.Count >> 8));
                stream.WriteByte((byte)(SamplePoints.Count));
                foreach (var samplePoint in SamplePoints)
                {
                    var byteSample = samplePoint.ToBytes();
                    stream.Write(byteSample, 0, byteSample.Length);
                }
                if (ExtendedData != null && ExtendedData.Length > 0)
                {
                    // Only 16 bits of length are written, so extended data must stay within 65535
                    // bytes.
                    stream.WriteByte((byte)(ExtendedData.Length >> 8));
                    stream.WriteByte((byte)(ExtendedData.Length));
                    stream.Write(ExtendedData, 0, ExtendedData.Length);
                }

                return stream.ToArray();
            }
        }
    }
}
