/*
 * Carries one timestamp token as raw ASN.1 bytes, with its provider name and server address. It
 * also holds details filled in later: the hash algorithm OID, whether OCSP data is present, and an
 * OCSP response kept as an XML node.
 */
using System.Xml;

namespace quateza.Sdk.Signing.Common.Verification.Timestamp
{
    public class TimeStampInformation
    {
        /// <summary>
        /// Only the token, provider and server are set here; ContainsOcspData starts false, and
        /// HashAlgOid and ProviderCertOcspResponse stay null until assigned.
        /// </summary>
        public TimeStampInformation(byte[] asn1TimestampToken, string provider, string serverAddress)
        {
            Asn1TimestampToken = asn1TimestampToken;
            ProviderName = provider;
            TimestampServer = serverAddress;
        }

        private byte[] _asn1TimestampToken;
        public byte[] Asn1TimestampToken
        {
            get { return _asn1TimestampToken; }
            set { _asn1TimestampToken = value; }
        }

        private bool _containsOcspData;
        public bool ContainsOcspData
        {
            get { return _containsOcspData; }
            set { _containsOcspData = value; }
        }

        private string _hashAlgOid;
        public string HashAlgOid
        {
            get { return _hashAlgOid; }
            set { _hashAlgOid = value; }
        }

        /// <summary>
        /// Kept as an XmlNode, unlike the byte-array revocation data in the other verification
        /// types.
        /// </summary>
        private XmlNode _providerCertOcspResponse;
        public XmlNode ProviderCertOcspResponse
        {
            get { return _providerCertOcspResponse; }
            set { _providerCertOcspResponse = value; }
        }

        private string _providerName;
        public string ProviderName
        {
            get { return _providerName; }
            set { _providerName = value; }
        }

        private string _timestampServer;
        public string TimestampServer
        {
            get { return _timestampServer; }
            set { _timestampServer = value; }
        }
    }
}
