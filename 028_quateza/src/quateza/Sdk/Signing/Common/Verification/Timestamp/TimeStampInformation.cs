using System;
using System.Xml;

namespace quateza.Sdk.Signing.Common.Verification.Timestamp
{
    /// <summary>
    /// Information about a concrete timestamp
    /// </summary>
    public class TimeStampInformation
    {
        /// <summary>
        /// Kept exactly as received, because re-encoding the token would change the bytes its
        /// signature covers.
        /// </summary>
        private byte[] _asn1TimestampToken;
        /// <summary>
        /// Set independently of ProviderCertOcspResponse; nothing here keeps the two consistent.
        /// </summary>
        private bool _containsOcspData;
        private string _hashAlgOid;
        private XmlNode _ocspResponse;

        /// <summary>
        /// Creates a new TimestampInformation instance
        /// </summary>
        /// <param name="asn1TimestampToken">Time-stamp Token as received from time-stamping authority</param>
        /// <param name="provider">Name of the time-stamping authority</param>
        /// <param name="serverAddress">Web address of the timestamping authority</param>
        public TimeStampInformation(byte[] asn1TimestampToken, string provider, string serverAddress)
        {
            // Stored as given with no copy or null check, so later changes to the caller's array
            // show through this property.
            Asn1TimestampToken = asn1TimestampToken;
            ProviderName = provider;
            TimestampServer = serverAddress;
        }

        /// <summary>
        /// Returns or sets the time-stamp token
        /// </summary>
        public byte[] Asn1TimestampToken
        {
            get { return _asn1TimestampToken; }
            set { _asn1TimestampToken = value; }
        }

        /// <summary>
        /// Returns or sets a Boolean value to affirm if the time-stamp token contains ocsp informations or not
        /// </summary>
        public bool ContainsOcspData
        {
            get { return _containsOcspData; }
            set { _containsOcspData = value; }
        }

        /// <summary>
        /// Returns or sets a The ASN.1 object identifier (OID) for the message imprint hash algorithm
        /// </summary>
        public string HashAlgOid
        {
            get { return _hashAlgOid; }
            set { _hashAlgOid = value; }
        }

        /// <summary>
        /// Returns or sets the OcspResponse embedded in the timestamp token
        /// </summary>
        public XmlNode ProviderCertOcspResponse
        {
            get { return _ocspResponse; }
            set { _ocspResponse = value; }
        }

        /// <summary>
        /// Returns or sets the name of the timestamping provider
        /// </summary>
        public string ProviderName { get; set; }

        /// <summary>
        /// Returns or sets the name of the time-stamping server
        /// </summary>
        public string TimestampServer { get; set; }
    }
}
