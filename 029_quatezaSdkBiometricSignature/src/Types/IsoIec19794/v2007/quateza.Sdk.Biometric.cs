using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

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

    public class IsoIec19794v2014Signature
    {
        public byte CertificationFlag;

        public List<IsoIec19794v2014Body> Body;

        public static readonly int HeaderLength = 15;

        public IsoIec19794v2014Signature()
        {
            this.CertificationFlag = 0;
        }

        public static IsoIec19794v2014Signature FromBytes(byte[] isoBytes)
        {
            if(IsoIec19794VersionSelector.DetectVersion(isoBytes) != IsoIec19794Versions.IsoIec19794V2014)
            {
                throw new IsoIec19794Exception("The sample data doesn't look like a v2014 signature");
            }

            var ret = new IsoIec19794v2014Signature() { Body = new List<IsoIec19794v2014Body>() };

            // Get the length value
            uint packageLength = Common.IsoIec19794BinaryWriter.ReadUint(isoBytes, IsoIec19794VersionSelector.BaseHeaderLength);

            // The stored package length must equal the whole array length exactly. Any trailing or
            // missing bytes cause a rejection before any body is parsed.
            if((uint)(isoBytes.Length) != packageLength)
            {
                throw new IsoIec19794Exception("The sample data length doesn't match the detected length");
            }

            // Number of signature blocks
            ushort numberOfSignatures = Common.IsoIec19794BinaryWriter.ReadUshort(isoBytes, IsoIec19794VersionSelector.BaseHeaderLength + 4);

            // Get the certification flag
            ret.CertificationFlag = isoBytes[IsoIec19794VersionSelector.BaseHeaderLength + 6];

            // The bodies start right after the fixed header: the base header, the 4-byte package
            // length, the 2-byte body count and the 1-byte certification flag.
            var offset = HeaderLength;

            for(int i = 0; i < numberOfSignatures; i++)
            {
                ret.Body.Add(IsoIec19794v2014Body.FromBytes(isoBytes, ref offset));
            }

            return ret;
        }

        public void Validate()
        {
            if(Body == null || Body.Count <= 0)
            {
                throw new IsoIec19794Exception("Need to give a valid body");
            }

            foreach(IsoIec19794v2014Body body in Body)
            {
                body.Validate();
            }
        }

        public byte[] ToBytes()
        {
            byte[] bodyBytes;

            uint packageLength = 0;

            var bodyByteList = new List<byte[]>();

            using(var stream = new MemoryStream())
            {
                // Write format identifier
                stream.Write(IsoIec19794VersionSelector.FormatIdentifierBytes, 0,
                    IsoIec19794VersionSelector.FormatIdentifierBytes.Length);

                // Write version identifier
                stream.Write(IsoIec19794VersionSelector.Version2IdentifierBytes, 0,
                    IsoIec19794VersionSelector.Version2IdentifierBytes.Length);
                // Each body is serialised before the header fields are written, because the
                // package length must cover all the bodies. For example, two bodies of 120 and 80
                // bytes give 15 + 120 + 80 = 215.
                packageLength = (uint)HeaderLength;
                foreach(IsoIec19794v2014Body body in this.Body)
                {
                    byte[] bytes = body.ToBytes();
                    packageLength += (uint)bytes.Length;
                    bodyByteList.Add(bytes);
                }
                Common.IsoIec19794BinaryWriter.WriteUint(stream, packageLength);
                // The count is cast to ushort, so the number of bodies must stay at or below
                // 65535.
                Common.IsoIec19794BinaryWriter.WriteUshort(stream, (ushort)this.Body.Count);
                stream.WriteByte(CertificationFlag);
                foreach(byte[] block in bodyByteList)
                {
                    stream.Write(block, 0, block.Length);
                }
                bodyBytes = stream.ToArray();
            }
            return bodyBytes;
        }
    }
}

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    public class BitBuffer
    {
        private int[] _vals;
        private int _bitsWritten;
        private byte[] _buff;
        private int _byteCount;
        private int _numBitsPacked;

        /// <summary>
        /// The mask is applied after the shift, so a negative value still yields its top 8 bits.
        /// For example, -2 (0xFFFE) gives 0xFF.
        /// </summary>
        public static byte HiByte(short word)
        {
            short sTemp = word;
            sTemp = (short) ((sTemp & 0xFF00) >> 8);
            byte bVal = (byte) sTemp;
            return bVal;
        }

        public static byte LoByte(short word)
        {
            short sTemp = word;
            byte bVal = (byte) (sTemp & 0xFF);
            return bVal;
        }

        /// <summary>
        /// _byteCount is shared by AddVal, GetNextLetter and Pack. Call ResetIndex between uses,
        /// and Init must have sized _vals first.
        /// </summary>
        public void AddVal(int b)
        {
            _vals[_byteCount++] = b;
        }

        /// <summary>
        /// This reads 7 bits from each stored value and rebuilds 8-bit letters with the lowest bit
        /// first, matching the 7-bit grouping used when packing. It moves forward through the
        /// shared _byteCount.
        /// </summary>
        public int GetNextLetter()
        {
            int n;
            int retLetter = 0;
            for(int i = 0; i < 8; i++)
            {
                n = ((_vals[_byteCount] >> _bitsWritten) & 1) != 0 ? 1 : 0;

                _bitsWritten++;
                if(_bitsWritten == 7)
                {
                    _bitsWritten = 0;
                    _byteCount++;
                }

                n = 0xFF & n << i;
                retLetter = retLetter | n;
            }

            retLetter = 0xFF & retLetter;
            return retLetter;
        }

        public void Init(int sz)
        {
            _vals = new int[sz];
        }


        /// <summary>
        /// Each packet becomes 7 bytes (X, Y, pressure and time delta) behind a 2-byte count. The
        /// bits are packed 7 to an output byte, so 56 bits fill exactly 8 bytes per packet. The
        /// extra 8 bytes hold the count and the final partial byte. For example, 10 packets give 16
        /// + 560 = 576 bits, which is about 83 bytes in an 88-byte buffer.
        /// </summary>
        public string Pack(SignaturePacket[] pkt)
        {
            _numBitsPacked = 0;
            _buff = new byte[(pkt.Length + 1) * 8];
            int i;
            byte b;
            string retVal;
            int tm;
            int prevTm;

            short s = (short)pkt.Length;
            PackByte(HiByte(s));
            PackByte(LoByte(s));
            prevTm = 0;
            try
            {
                for(i = 0; i < pkt.Length; i++)
                {
                    SignaturePacket thePkt = pkt[i];
                    // The base time is taken from the first packet with a non-zero time and then
                    // kept, so every time is relative to that packet. For example, times 1000,
                    // 1010 and 1025 are written as 0, 10 and 25.
                    if(prevTm == 0)
                    {
                        prevTm = thePkt.Time;
                    }

                    tm = thePkt.Time - prevTm;

                    // X, Y and the time delta are cut to 16 bits and the pressure to 8 bits.
                    // Larger values lose their upper bits.
                    PackByte(HiByte((short)thePkt.X));
                    PackByte(LoByte((short)thePkt.X));

                    PackByte(HiByte((short)thePkt.Y));
                    PackByte(LoByte((short)thePkt.Y));
                    PackByte((byte)(thePkt.Pressure));
                    PackByte(HiByte((short)tm));
                    PackByte(LoByte((short)tm));
                }
            }
            catch
            {
                throw new Exception("Database error");
            }

            retVal = "";
            // The range runs up to and including _byteCount so that the partly filled last byte is
            // emitted. Each byte becomes two letters counted from 'A'.
            for(i = 0; i <= _byteCount; i++)
            {
                b = _buff[i];
                retVal += ((char)(65 + (b & 0xF))).ToString();
                retVal += ((char)(65 + ((b & 0x70) >> 3))).ToString();
            }

            return retVal;
        }

        public void ResetIndex()
        {
            _byteCount = 0;
        }

        public void SetVal(int i, int b)
        {
            _vals[i] = b;
        }

        /// <summary>
        /// Each buffer byte carries 7 data bits, lowest first, with bit 7 always set. The next byte
        /// is seeded with 128 so that it also has the marker bit.
        /// </summary>
        private void AddBitToByte(byte b)
        {
            b <<= _numBitsPacked;
            _buff[_byteCount] |= b;
            _numBitsPacked++;
            if(_numBitsPacked == 7)
            {
                _buff[_byteCount] |= 128;
                _numBitsPacked = 0;
                _byteCount++;
                _buff[_byteCount] = 128;
            }
        }

        private void PackByte(byte by)
        {
            byte mask = 1;
            int i;
            byte b = by;
            for(i = 0; i < 8; i++)
            {
                AddBitToByte((byte)(b & mask));
                b >>= 1;
            }
        }
    }

    public class Complexity
    {
        public long AngleDif;
        public double AverageSpeed;
        public long Jumps;
        public double Length;
        public double MaxSpeed;
        public double MinSpeed;
        public int NumPenDown;
        public long Sharps;
        public double SpeedDelta;
        public long Time;

        /// <summary>
        /// fLen is taken as a long and stored in the double Length, so any fractional part is
        /// already gone.
        /// </summary>
        public Complexity(
            long ntime,
            long nAngleDif,
            long nSharps,
            long fLen,
            long nJumps,
            double averageSpeed,
            double maxSpeed,
            double minSpeed,
            double speedDelta,
            int numPenDown)
        {
            Time = ntime;
            AngleDif = nAngleDif;
            Sharps = nSharps;
            Length = fLen;
            Jumps = nJumps;
            AverageSpeed = averageSpeed;
            MinSpeed = minSpeed;
            MaxSpeed = maxSpeed;
            SpeedDelta = speedDelta;
            NumPenDown = numPenDown;
        }

        public override string ToString()
        {
            var output = new StringBuilder();
            output.AppendFormat("AngleDif   : {0,6}\r\n", AngleDif);
            output.AppendFormat("Jumps      : {0,6}\r\n", Jumps);
            output.AppendFormat("Length     : {0,6}\r\n", Length);
            output.AppendFormat("MaxSpeed   : {0,6}\r\n", MaxSpeed);
            output.AppendFormat("MinSpeed   : {0,6}\r\n", MinSpeed);
            output.AppendFormat("AverageSpd : {0,6}\r\n", AverageSpeed);

            output.AppendFormat("NumPenDown : {0,6}\r\n", NumPenDown);
            output.AppendFormat("Sharps     : {0,6}\r\n", Sharps);
            output.AppendFormat("SpeedDelta : {0,6}\r\n", SpeedDelta);
            output.AppendFormat("Time       : {0,6}\r\n", Time);

            return output.ToString();
        }
    }
}
