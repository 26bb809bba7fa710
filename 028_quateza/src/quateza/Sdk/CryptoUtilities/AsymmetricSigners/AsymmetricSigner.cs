using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.TeleTrust;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.X509;
using System;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.CryptoUtilities.AsymmetricSigners
{
    /// <summary>
    /// This class represents the generic part of an asymmetric signer to be used with <see cref="SigningHelper"/>.
    /// </summary>
    public abstract class AsymmetricSigner
    {
        /// <summary>
        /// Returns the size of the signature output the underlying algorithm will make. The result of this function is not to be trusted, depending on the implementation.
        /// </summary>
        /// <returns>Fixed length of signature output.</returns>
        public abstract int GetSignatureSize();

        /// <summary>
        /// Creates a new instance of an asymmetric signer.
        /// </summary>
        /// <param name="certificate">The certificate to use.</param>
        protected AsymmetricSigner(X509Certificate2 certificate)
        {
            // Parses the raw DER bytes into a BouncyCastle certificate so the BouncyCastle signing
            // APIs can use it. The .NET object is kept alongside it.
            X509CertificateParser certParser = new X509CertificateParser();
            this.Certificate = certParser.ReadCertificate(certificate.GetRawCertData());
            this.MsCertificate = certificate;
        }

        /// <summary>
        /// The certificate to use.
        /// </summary>
        public Org.BouncyCastle.X509.X509Certificate Certificate { get; set; }
        /// <summary>
        /// The int X509Certificate2 object representing the certificat to use. Not to be trusted, depending on the implementation.
        /// </summary>
        public X509Certificate2 MsCertificate { get; set; }

        /// <summary>
        /// Returns the OID from the given digest.
        /// </summary>
        protected DerObjectIdentifier GetOidFromDigest(IDigest digest)
        {
            // Maps BouncyCastle digest names to the DER OIDs needed when building DigestInfo
            // structures. Any digest not listed, such as SHA3, throws an ArgumentException.
            switch(digest.AlgorithmName)
            {
                case "RIPEMD128":
                    return TeleTrusTObjectIdentifiers.RipeMD128;
                case "RIPEMD160":
                    return TeleTrusTObjectIdentifiers.RipeMD160;
                case "RIPEMD256":
                    return TeleTrusTObjectIdentifiers.RipeMD256;

                // SHA-1 takes its OID from X509ObjectIdentifiers, while the SHA-2 family comes
                // from the NIST arc.
                case "SHA-1":
                    return X509ObjectIdentifiers.IdSha1;
                case "SHA-224":
                    return NistObjectIdentifiers.IdSha224;
                case "SHA-256":
                    return NistObjectIdentifiers.IdSha256;
                case "SHA-384":
                    return NistObjectIdentifiers.IdSha384;
                case "SHA-512":
                    return NistObjectIdentifiers.IdSha512;

                case "MD2":
                    return PkcsObjectIdentifiers.MD2;
                case "MD4":
                    return PkcsObjectIdentifiers.MD4;
                case "MD5":
                    return PkcsObjectIdentifiers.MD5;
                default:
                    throw new ArgumentException("Invalid Algorithm " + digest.AlgorithmName);
            }
        }
    }
}
