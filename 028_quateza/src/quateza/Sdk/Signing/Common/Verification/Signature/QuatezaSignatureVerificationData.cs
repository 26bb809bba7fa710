/*
 * Pairs parsed signature data with the hash a timestamp is based on, as a plain holder that
 * applies no checks to either value.
 */
namespace quateza.Sdk.Signing.Common.Verification.Signature
{
    public class QuatezaSignatureVerificationData
    {
        private QuatezaSignatureData _data;

        public QuatezaSignatureData SignatureData
        {
            get { return _data; }
            set { _data = value; }
        }

        private byte[] _timeStampBaseHash;

        public byte[] TimeStampBaseHash
        {
            get { return _timeStampBaseHash; }
            set { _timeStampBaseHash = value; }
        }
    }
}
