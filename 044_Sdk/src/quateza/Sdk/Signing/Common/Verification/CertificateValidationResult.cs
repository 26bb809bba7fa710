/*
 * Holds the outcome of validating one certificate: the certificate itself, the chain found for it,
 * and any revocation data stored in the document, kept as raw byte arrays. It only stores state;
 * callers fill and read it.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Common;				   

namespace quateza.Sdk.Signing.Common.Verification
{
    public class CertificateValidationResult
    {
        public CertificateValidationResult()
        { }

        /// <summary>
        /// A null certList is replaced by an empty list, so RootCertificateChain is non-null after
        /// this constructor, though the setter can still assign null later.
        /// </summary>
        public CertificateValidationResult(X509Certificate2 cert, List<X509Certificate2> certList)
        {
            ValidatedCertificate = cert;
            RootCertificateChain = certList ?? new List<X509Certificate2>();
        }

        private X509Certificate2 _validatedCertificate;
        public X509Certificate2 ValidatedCertificate
        {
            get { return _validatedCertificate; }
            set { _validatedCertificate = value; }
        }

        private List<X509Certificate2> _rootCertificateChain = new List<X509Certificate2>();
        public List<X509Certificate2> RootCertificateChain
        {
            get { return _rootCertificateChain; }
            set { _rootCertificateChain = value; }
        }

        private List<byte[]> _revocationInformationStoredInDocument = new List<byte[]>();
        public List<byte[]> RevocationInformationStoredInDocument
        {
            get { return _revocationInformationStoredInDocument; }
            set { _revocationInformationStoredInDocument = value; }
        }
    }
}
