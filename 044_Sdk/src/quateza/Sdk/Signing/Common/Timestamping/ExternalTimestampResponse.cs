/*
 * Extends TimeStampResponse with two settable values: the raw ASN.1 bytes of a timestamp response
 * and the server URI tied to it, each a plain field behind a property.
 */
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Tsp;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.Utilities.Date;
using Org.BouncyCastle.Utilities.IO;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;
using quateza.Sdk.Crypto;

namespace quateza.Sdk.Signing.Common.Timestamping
{
    public class ExternalTimestampResponse : TimeStampResponse
    {
        private byte[] _asn1TimeStampResponse;
        private string _serverUri;
        /// <summary>
        /// The setter keeps the array reference as given, with no copy or check, so later changes
        /// to the caller's array show through.
        /// </summary>
        public byte[] Asn1TimeStampResponse { get => _asn1TimeStampResponse; set => _asn1TimeStampResponse = value; }
        public string ServerUri { get => _serverUri; set => _serverUri = value; }
    }
}
