/*
 * Holds the outcome of one timestamp request as plain settable properties: the token's generation
 * time, the hashed message the server echoed back, the PKI status code and text, and the server's
 * signing certificate. TimestampRequester.GetTimeStamp returns this abstract type, filled from the
 * ExternalTimestampResponse that TimeStampValidator.ValidateTimestampResponse builds.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.Cmp;
using Org.BouncyCastle.Asn1.Tsp;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;

namespace quateza.Sdk.Signing.Common.Timestamping
{
    public abstract class TimeStampResponse
    {
        private DateTime _generatedTime;

        private byte[] _hashedMessage;

        private int _status;

        private string _statusString;

        private X509Certificate2 _timestampSigningCertificate;

        #region properties
        public DateTime GeneratedTime
        {
            get => _generatedTime;
            set => _generatedTime = value;
        }

        public byte[] HashedMessage
        {
            get => _hashedMessage;
            set => _hashedMessage = value;
        }

        /// <summary>
        /// Through ValidateTimestampResponse only Granted (0) or GrantedWithMods (1) reach here,
        /// since any other status throws first.
        /// </summary>
        public int Status 
        {
            get => _status; 
            set => _status = value; 
        }

        public string StatusString
        {
            get => _statusString;
            set => _statusString = value;
        }

        public X509Certificate2 TimestampSigningCertificate
        {
            get => _timestampSigningCertificate;
            set => _timestampSigningCertificate = value;
		}
		#endregion
	}
}
