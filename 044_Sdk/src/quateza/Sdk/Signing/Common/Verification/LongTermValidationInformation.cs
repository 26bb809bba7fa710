/*
 * Groups the material kept for long-term validation: certificates, plus CRLs and OCSP responses
 * held as undecoded byte arrays.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;


namespace quateza.Sdk.Signing.Common.Verification
{
    public class LongTermValidationInformation
    {
        /// <summary>
        /// All three lists start empty rather than null, so callers can add to them without checks;
        /// assigning null through a setter undoes that.
        /// </summary>
        public LongTermValidationInformation()
        {
            Certificates = new List<X509Certificate2>();
            Crls = new List<byte[]>();
            OcspResponses = new List<byte[]>();
        }

        private List<X509Certificate2> _certificates;
        public List<X509Certificate2> Certificates
        {
            get { return _certificates; }
            set { _certificates = value; }
        }

        private List<byte[]> _crls;
        public List<byte[]> Crls
        {
            get { return _crls; }
            set { _crls = value; }
        }

        private List<byte[]> _ocspResponses;
        public List<byte[]> OcspResponses
        {
            get { return _ocspResponses; }
            set { _ocspResponses = value; }
        }
    }
}
