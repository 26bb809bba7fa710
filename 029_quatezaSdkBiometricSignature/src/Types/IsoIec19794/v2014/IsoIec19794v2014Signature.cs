using System.Collections.Generic;
using System.IO;

namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.v2014
{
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
