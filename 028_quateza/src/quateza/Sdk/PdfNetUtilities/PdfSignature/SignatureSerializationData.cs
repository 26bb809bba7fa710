/*
 * Holds values used when serializing a signature: three integer offsets and lengths, a PDF/A flag,
 * and a timestamp configuration that pairs a timestamp requester with a digest algorithm. Both
 * types only store and return what is set, and the timestamp configuration is null until assigned.
 */
using quateza.Sdk.CryptoUtilities.Digests;
using quateza.Sdk.Signing.Common.Timestamping;

namespace quateza.Sdk.PdfNetUtilities.PdfSignature
{
    public abstract class SignatureSerializationData
    {

        public int VDictOffset
        {
            get;
            set;
        }

        public int ContentsOffsetInVDict
        {
            get;
            set;
        }

        public int ContentsLength
        {
            get;
            set;
        }

        public bool PdfACompliantSignature
        {
            get;
            set;
        }

        public SignatureTimestampConfiguration SignatureTimestampConfiguration
        {
            get;
            set;
        }
    }

    public class SignatureTimestampConfiguration
    {
        public ITimestampRequester TimestampRequester { get; set; }

        public Digest.DigestAlgorithms HashAlgorithm { get; set; }
    }
}
