/*
 * Abstract base for signers that keeps one certificate in two forms: the BouncyCastle certificate
 * parsed from the .NET certificate's raw bytes, and the .NET certificate itself. Subclasses report
 * their signature size and can map a digest to its OID.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.X509;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace quateza.Sdk.Crypto.Utilities.AsymmetricSigners
{
    public abstract class AsymmetricSigner
    {
        private X509Certificate _certificate;
        private X509Certificate2 _msCert;

        public abstract int GetSignatureSize();

        protected AsymmetricSigner(X509Certificate2 certificate)
        {
            // Re-parses the DER bytes so both properties describe the same certificate.
            var parser = new X509CertificateParser();
            Certificate = parser.ReadCertificate(certificate.GetRawCertData());
            MsCertificate = certificate;
        }
        public X509Certificate Certificate
        {
            get { return _certificate; }
            set { _certificate = value; }
        }

        public X509Certificate2 MsCertificate
        {
            get { return _msCert; }
            set { _msCert = value; }
        }

        /// <summary>
        /// Matches on the digest's AlgorithmName, so "SHA-256" gives the NIST SHA-256 OID. Any name
        /// outside the five listed throws ArgumentException.
        /// </summary>
        protected DerObjectIdentifier GetOidFromDigest(IDigest digest) 
        {
           switch (digest.AlgorithmName)
            {
                case "SHA-1" : return  X509ObjectIdentifiers.IdSha1;
                case "SHA-256" : return  NistObjectIdentifiers.IdSha256;
                case "SHA-384" : return  NistObjectIdentifiers.IdSha384;
                case "SHA-512" : return  NistObjectIdentifiers.IdSha512;
                case "MD5" : return  PkcsObjectIdentifiers.MD5;
                  default :          
                    throw new ArgumentException("Unknown Digest passed: " +  digest.AlgorithmName); 
            }            
        }

    }
}
