/*
 * Holds the long-term validation material for a signature: certificates, certificate revocation
 * lists and OCSP responses, the last two as raw byte arrays.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Signing.Common.Verification
{
    public class LongTermValidationInformation
    {
        private List<X509Certificate2> _certificates;
        private List<byte[]> _crls;
        private List<byte[]> _ocspResponses;

        /// <summary>
        /// Starts each list empty rather than null, so callers can add items at once; the setters
        /// still accept any replacement list, including null.
        /// </summary>
        public LongTermValidationInformation()
        {
            Certificates = new List<X509Certificate2>();
            Crls = new List<byte[]>();
            OcspResponses = new List<byte[]>();
        }

        public List<X509Certificate2> Certificates
        {
            get { return _certificates; }
            set { _certificates = value; }
        }

        public List<byte[]> Crls
        {
            get { return _crls; }
            set { _crls = value; }
        }

        public List<byte[]> OcspResponses
        {
            get { return _ocspResponses; }
            set { _ocspResponses = value; }
        }
    }
}
