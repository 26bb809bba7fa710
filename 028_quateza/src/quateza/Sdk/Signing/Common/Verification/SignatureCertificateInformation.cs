using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Signing.Common.Verification
{
    public class SignatureCertificateInformation
    {
        private X509Certificate2 _signingCertificate;
        /// <summary>
        /// Both chains start empty rather than null, so callers can enumerate them even when no
        /// chain was found; a setter can still replace them with null.
        /// </summary>
        private List<X509Certificate2> _signingCertificateRootCertificateChain = new List<X509Certificate2>();
        private X509Certificate2 _timestampSigningCertificate;
        private List<X509Certificate2> _timestampSigningCertificateChain = new List<X509Certificate2>();

        public X509Certificate2 SigningCertificate
        {
            get { return _signingCertificate; }
            set { _signingCertificate = value; }
        }

        /// <summary>
        /// Stays null when the signature carries no time-stamp.
        /// </summary>
        public X509Certificate2 TimestampSigningCertificate
        {
            get { return _timestampSigningCertificate; }
            set { _timestampSigningCertificate = value; }
        }

        /// <summary>
        /// A List of X509Certificate Object containing the RootCertificateChain (if any) to validate the current signing certificate
        /// </summary>
        public List<X509Certificate2> SigningCertificateRootCertificateChain
        {
            get { return _signingCertificateRootCertificateChain; }
            set { _signingCertificateRootCertificateChain = value; }
        }

        /// <summary>
        /// A List of X509Certificate Object containing the Timestamp RootCertificateChain (if any) to validate the current Timestamp certificate
        /// </summary>
        public List<X509Certificate2> TimestampSigningCertificateChain
        {
            get { return _timestampSigningCertificateChain; }
            set { _timestampSigningCertificateChain = value; }
        }
    }
}
