using System;
using System.Collections.Generic;
using System.IO;

namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.v2014
{
    public class IsoIec19794v2014Body
    {
        public byte CaptureDeviceTechnology;

        public short CaptureDeviceVendorId;

        public short CaptureDeviceTypeId;

        public DateTime? CaptureTimeUtc;

        public List<byte[]> QualityBlocks;

        public Dictionary<Common.IsoIec19794Channel, Common.IsoIec19794ChannelDescription> Channels;

        public List<Common.IsoIec19794SamplePoint> SamplePoints;

        public byte[] ExtendedData;

        public const int QualityBlockLength = 5;

        public IsoIec19794v2014Body()
        {
            this.CaptureDeviceTechnology = 0;
            this.CaptureDeviceVendorId = 0;
            this.CaptureDeviceTypeId = 0;
        }

        public void Validate()
        {
            Common.IsoIec19794Validator.Validate(Channels, SamplePoints);
        }

        public static IsoIec19794v2014Body FromBytes(byte[] isoBytes, ref int offset)
        {
            // This skips the 4-byte body length. ToBytes writes that length as the body size plus
            // 4, so the value counts its own bytes.
            offset += 4;

            DateTime? captureDateTimeUtc = Common.IsoIec19794BinaryWriter.ReadDateTimeUtc(isoBytes, ref offset);

            var body = new IsoIec19794v2014Body()
            {
                CaptureTimeUtc = captureDateTimeUtc,
                CaptureDeviceTechnology = isoBytes[offset],
                CaptureDeviceVendorId = Common.IsoIec19794BinaryWriter.ReadShort(isoBytes, offset + 1),
                CaptureDeviceTypeId = Common.IsoIec19794BinaryWriter.ReadShort(isoBytes, offset + 3),
                QualityBlocks = new List<byte[]>()
            };

            // These are the device fields read above: 1 technology byte plus two 2-byte shorts, 5
            // bytes in all.
            offset += 5;

            // Read in the quality blocks
            byte numberOfQualityBlocks = isoBytes[offset];
            offset += 1;
            // Each quality block has a fixed length of 5 bytes, so a count of 3 takes 1 + 15
            // bytes.
            for(int i = 0; i < numberOfQualityBlocks; i++)
            {
                var block = new byte[QualityBlockLength];
                Array.Copy(isoBytes, offset, block, 0, QualityBlockLength);
                offset += QualityBlockLength;
                body.QualityBlocks.Add(block);
            }

            // Read in the channels
            body.Channels = Common.IsoIec19794BinaryWriter.ReadChannels(isoBytes, ref offset);

            // Read in the points
            body.SamplePoints = Common.IsoIec19794BinaryWriter.ReadSignaturePackets(isoBytes, body.Channels, ref offset);

            // Get the extended data length
            ushort extendedDataLength = Common.IsoIec19794BinaryWriter.ReadUshort(isoBytes, offset);
            offset += 2;
            
            // Read in the extended data
            body.ExtendedData = new byte[extendedDataLength];
            if(extendedDataLength > 0)
            {
                Array.Copy(isoBytes, offset, body.ExtendedData, 0, body.ExtendedData.Length);
                offset += extendedDataLength;
            }

            return body;
        }

        public byte[] ToBytes()
        {
            byte[] bodyBytes;
            using(var stream = new MemoryStream())
            {
                Common.IsoIec19794BinaryWriter.WriteDateTimeUtc(stream, this.CaptureTimeUtc);
                stream.WriteByte(this.CaptureDeviceTechnology);
                Common.IsoIec19794BinaryWriter.WriteShort(stream, this.CaptureDeviceVendorId);
                Common.IsoIec19794BinaryWriter.WriteShort(stream, this.CaptureDeviceTypeId);

                // The count is written as one byte, so there can be at most 255 quality blocks.
                // Each block must be exactly QualityBlockLength bytes or the write fails.
                stream.WriteByte((byte)this.QualityBlocks.Count);
                foreach(byte[] block in this.QualityBlocks)
                {
                    if(block.Length != QualityBlockLength)
                    {
                        throw new ApplicationException("Wrong length quality blocks");
                    }
                    stream.Write(block, 0, block.Length);
                }
                Common.IsoIec19794BinaryWriter.WriteChannels(stream, this.Channels);
                Common.IsoIec19794BinaryWriter.WriteSignaturePackets(stream, this.SamplePoints);
                // The extended data length is written as a ushort, so ExtendedData must not be
                // null and must be shorter than 65536 bytes.
                Common.IsoIec19794BinaryWriter.WriteUshort(stream, (ushort)this.ExtendedData.Length);
                if(this.ExtendedData.Length > 0)
                {
                    stream.Write(this.ExtendedData, 0, this.ExtendedData.Length);
                }

                bodyBytes = stream.ToArray();
            }

            using(var stream = new MemoryStream())
            {
                // The length prefix counts its own 4 bytes. FromBytes relies on this when it skips
                // them.
                Common.IsoIec19794BinaryWriter.WriteUint(stream, (uint)(bodyBytes.Length + 4));
                stream.Write(bodyBytes, 0, bodyBytes.Length);
                return stream.ToArray();
            }
        }
    }
}
