/*
 * Holds the settings that the PKCS#7 signers in this namespace read when they build a CMS
 * signature: the hash algorithm, the signing certificate, an optional signing time, revocation
 * data and extra certificates for the output. Every member is a plain get/set pair with no checks,
 * so any validation happens in the signers that consume the object.
 */
namespace quateza.Sdk.Signing.Pkcs7
{
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography.X509Certificates;

    using quateza.Sdk.CryptoUtilities.Digests;

    public class Pkcs7Configuration
    {
        /// <summary>
        /// Pkcs7ExternalSigner maps this to the signature algorithm OID in PrepareDocument(byte[],
        /// ...) and copies it into CmsPreparationResult, so FinalizeSignature can rebuild the same
        /// algorithm later.
        /// </summary>
        private Digest.DigestAlgorithms hashAlgorithm;

        /// <summary>
        /// In Pkcs7ExternalSigner, the OID of this certificate's public key chooses between the RSA
        /// and EC preparation paths. Pkcs7Signer requires the certificate to carry a private key.
        /// </summary>
        private X509Certificate2 signingCertificate;

        private bool detached;

        /// <summary>
        /// Passed to GetSignedAttributes when the document is prepared, so it ends up inside the
        /// hashed signed attributes.
        /// </summary>
        private DateTime? localTime;

        /// <summary>
        /// Pkcs7ExternalSigner reads this, and CrlData, only when AdobeSignature is true; otherwise
        /// null is passed in their place.
        /// </summary>
        private List<byte[]> ocspResponses;

        private List<byte[]> crlData;

        /// <summary>
        /// Added to the certificate store of the finalized CMS together with the signing
        /// certificate and the certificates already present.
        /// </summary>
        private List<X509Certificate2> rootCertificateChain;

        private bool adobeSignature;

        public Digest.DigestAlgorithms HashAlgorithm
        {
            get
            {
                return hashAlgorithm;
            }
            set
            {
                hashAlgorithm = value;
            }
        }

        public X509Certificate2 SigningCertificate
        {
            get
            {
                return signingCertificate;
            }
            set
            {
                signingCertificate = value;
            }
        }

        public bool Detached
        {
            get
            {
                return detached;
            }
            set
            {
                detached = value;
            }
        }

        public DateTime? LocalTime
        {
            get
            {
                return localTime;
            }
            set
            {
                localTime = value;
            }
        }

        public List<byte[]> OcspResponses
        {
            get
            {
                return ocspResponses;
            }
            set
            {
                ocspResponses = value;
            }
        }

        public List<byte[]> CrlData
        {
            get
            {
                return crlData;
            }
            set
            {
                crlData = value;
            }
        }

        public List<X509Certificate2> RootCertificateChain
        {
            get
            {
                return rootCertificateChain;
            }
            set
            {
                rootCertificateChain = value;
            }
        }

        public bool AdobeSignature
        {
            get
            {
                return adobeSignature;
            }
            set
            {
                adobeSignature = value;
            }
        }
    }
}
