/*
 * Records the certificates behind a signature: the signer's certificate and its chain, and, kept
 * apart, the timestamp signer's certificate and its chain. The class only stores them.
 */
using System.Collections.Generic;
using quateza.Sdk.Common;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Signing.Common.Verification
{
    public class SignatureCertificateInformation
    {
        private X509Certificate2 _signingCertificate;
        public X509Certificate2 SigningCertificate
        {
            get { return _signingCertificate; }
            set { _signingCertificate = value; }
        }

        /// <summary>
        /// Stays null until a caller sets it; nothing in this class requires a timestamp
        /// certificate to be present.
        /// </summary>
        private X509Certificate2 _timestampSigningCertificate;
        public X509Certificate2 TimestampSigningCertificate
        {
            get { return _timestampSigningCertificate; }
            set { _timestampSigningCertificate = value; }
        }

        /// <summary>
        /// Both chain lists start empty, so a chain that was never set reads as zero certificates
        /// instead of null.
        /// </summary>
        private List<X509Certificate2> _signingCertificateRootCertificateChain = new List<X509Certificate2>();
        public List<X509Certificate2> SigningCertificateRootCertificateChain
        {
            get { return _signingCertificateRootCertificateChain; }
            set { _signingCertificateRootCertificateChain = value; }
        }

        private List<X509Certificate2> _timestampSigningCertificateChain = new List<X509Certificate2>();
        public List<X509Certificate2> TimestampSigningCertificateChain
        {
            get { return _timestampSigningCertificateChain; }
            set { _timestampSigningCertificateChain = value; }
        }
    }
}
