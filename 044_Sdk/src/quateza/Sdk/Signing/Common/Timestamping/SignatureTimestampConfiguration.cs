/*
 * Bundles the settings for timestamping a signature: the TimestampRequester that contacts the
 * server, the digest algorithm, two skip flags that match the parameters of
 * TimestampRequester.GetTimeStamp, and a placeholder size increase. Every property is a plain
 * get/set with no checks, so an unset instance has a null requester, false flags and a zero
 * increase.
 */
namespace quateza.Sdk.Signing.Common.Timestamping
{
    public class SignatureTimestampConfiguration
    {
        private TimestampRequester _timestampRequester;
    
        private Crypto.Utilities.Digests.Digest.DigestAlgorithms _hashAlgorithm;

        private bool _skipTimestampTokenCertificateVerification;

        private bool _skipNonce;
        private int _timestampPlaceholderIncreaseInBytes;

        #region properties
        public TimestampRequester TimestampRequester
        {
            get => _timestampRequester;
            set => _timestampRequester = value;
        }
        public Crypto.Utilities.Digests.Digest.DigestAlgorithms HashAlgorithm
        {
            get => _hashAlgorithm;
            set => _hashAlgorithm = value;
        }
        public bool SkipTimestampTokenCertificateVerification
        {
            get => _skipTimestampTokenCertificateVerification;
            set => _skipTimestampTokenCertificateVerification = value;
        }
        public bool SkipNonce
        {
            get => _skipNonce;
            set => _skipNonce = value;
        }
        public int TimestampPlaceholderIncreaseInBytes
        {
            get => _timestampPlaceholderIncreaseInBytes;
            set => _timestampPlaceholderIncreaseInBytes = value;
		}
		#endregion
	}
}
