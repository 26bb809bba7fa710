using System;
using System.Collections.Generic;
using System.IO;
using quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common;

namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.v2007
{
    /// <summary>
    /// Body within an ISO/IEC 19794-7:2007 file.
    ///
    /// Defined in ISO/IEC-19794-7:2007 section 5.2 DATA HEADER.
    /// </summary>
    public class IsoIec19794v2007Body
    {
        public byte[] ExtendedData;

        public List<IsoIec19794SamplePoint> SamplePoints;
        
        /// <summary>
        /// Parses a sample points with an optional extended data block from bytes.
        /// It will not perform check if the file size is enough to support these samples since this
        /// is inherently handled by the <code>IsoIec19794Validator</code> class and the public interface of this
        /// SDK handles these checks automatically.
        /// </summary>
        /// 
        /// <param name="isoBytes">ISO/IEC file containing the channel description.</param>
        /// <param name="offset">Offset where the channels description starts inside the ISO/IEC file.</param>
        ///
        /// <returns>Sample packets and an optional extended data block</returns>
        public static IsoIec19794v2007Body FromBytes(Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> channels,
                                                    byte[] isoBytes, int offset)
        {
            if (isoBytes == null)
            {
                throw new ArgumentNullException("isoBytes");
            }

            IsoIec19794v2007Body body = new IsoIec19794v2007Body()
            {
                SamplePoints = new List<IsoIec19794SamplePoint>()
            };
            
            // check if extended data presence flag is set
            bool isExtendedDataPresent = isoBytes[offset] != 0;

            offset++;

            // ReadSignaturePackets advances offset past the samples, so the extended block is read
            // from where they end.
            body.SamplePoints = IsoIec19794BinaryWriter.ReadSignaturePackets(isoBytes, channels, ref offset);

            if (isExtendedDataPresent)
            {
                // The extended-data length is a big-endian 16-bit value of at most 65535, and it
                // is followed directly by that many bytes.
                int size = (isoBytes[offset] << 8) | isoBytes[offset + 1];

                offset += 2;

                body.ExtendedData = new byte[size];
                // Array.Copy throws ArgumentException when the stated size runs past the end of
                // the array.
                Array.Copy(isoBytes, offset, body.ExtendedData, 0, size);
            }

            return body;
        }
        
        /// <summary>
        /// Returns bytes representing of this body data as defined in
        /// ISO/IEC 19794-7:2007 and ISO/IEC-19794-7:2007 section 5.2.
        /// </summary>
        /// 
        /// <returns>Sample packet as bytes.</returns>
        public byte[] ToBytes()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // The presence flag is set only for a non-empty block, so null and an empty array
                // both serialize with no length field.
                stream.WriteByte((ExtendedData != null && ExtendedData.Length > 0) ? (byte)0x01 : (byte)0x00);

                IsoIec19794BinaryWriter.WriteSignaturePackets(stream, SamplePoints);

                if (ExtendedData != null)
                {
                    if(ExtendedData.Length > 0)
                    {
                        // Only the low 16 bits of the length are written; a block longer than
                        // 65535 bytes gets a wrong length, yet all of its bytes are still written.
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
