/*
 * Reads and writes the body of a record in the 2007 layout. The body is a flag byte, then the
 * sample points handled by IsoIec19794BinaryWriter, then, when the flag is set, a two-byte
 * big-endian length followed by that many bytes of extended data.
 */
namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.v2007
{
    using System;
    using System.Collections.Generic;
    using quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common;

    public class IsoIec19794v2007Body
    {
        public byte[] ExtendedData;
        public List<IsoIec19794SamplePoint> SamplePoints;

        public static IsoIec19794v2007Body FromBytes(
            Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> channels,
            byte[] isoBytes, int offset)
        {
            if (null == isoBytes)
            {
                throw new ArgumentNullException(EmbeddedStrings.GetString(1456680235));
            }

            var body = new IsoIec19794v2007Body
                           {
                               SamplePoints = new List<IsoIec19794SamplePoint>(),
                           };

            // Any nonzero flag counts as present; offset goes to ReadSignaturePackets by ref, and
            // the extended data length is read at the offset it hands back.
            var extendedDataPresent = isoBytes[offset] != 0;

            // Move to the next offset
            offset++;

            body.SamplePoints = IsoIec19794BinaryWriter.ReadSignaturePackets(isoBytes, channels, ref offset);

            if (extendedDataPresent)
            {
                var extendedDataLength = (isoBytes[offset] << 8) | isoBytes[offset + 1];
                offset += 2;

                // Copy the extended data to the object
                body.ExtendedData = new byte[extendedDataLength];
                System.Array.Copy(isoBytes, offset, body.ExtendedData, 0, extendedDataLength);
            }

            return body;
        }

        public byte[] ToBytes()
        {
            using (var stream = new System.IO.MemoryStream())
            {
                // Null and empty ExtendedData both write flag 0 and no length, so either one reads
                // back as null; the length takes two bytes, so the data must not exceed 65535
                // bytes to round-trip.
                stream.WriteByte((ExtendedData != null) && (0 < ExtendedData.Length) ? (byte)(0x01) : (byte)(0x0));

                IsoIec19794BinaryWriter.WriteSignaturePackets(stream, SamplePoints);

                if (ExtendedData != null)
                {
                    if (0 < ExtendedData.Length)
                    {
                        stream.WriteByte((byte)(ExtendedData.Length >> 8));
                        stream.WriteByte((byte)ExtendedData.Length);
                        stream.Write(ExtendedData, 0, ExtendedData.Length);
                    }
                }

                return stream.ToArray();
            }
        }
    }
}
