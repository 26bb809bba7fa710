/*
 * Signer that can be rebuilt from an encoded CMS structure and a hash to sign, or can prepare a
 * document from a precomputed hash, reusing the base class state.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Common;
using Org.BouncyCastle.Cms;
using quateza.Sdk.Crypto.Utilities.Digests;
using Org.BouncyCastle.bouncyCastleWrapper;

namespace quateza.Sdk.Signing.Pkcs7
{
    public class AdobePkcs7ExternalSigner : Pkcs7ExternalSigner
    {
        public AdobePkcs7ExternalSigner()
        {
        }

        public AdobePkcs7ExternalSigner(
            byte[] encoded,
            Digest.DigestAlgorithms signatureAlgorithm,
            byte[] hashToSign,
            X509Certificate2 signingCertificate,
            List<X509Certificate2> rootCertificates)
        {
            // Marks the instance as prepared and restores its state from the parsed CMS bytes, the
            // mapped algorithm and a configuration holding the certificate and chain.
            Prepared = true;
            DummyCms = new CmsSignedData(encoded);
            SignatureAlgorithm = IPkcs7Signer.MapSignatureAlgorithms(signatureAlgorithm);
            Configuration = new Pkcs7Configuration
            {
                RootCertificateChain = rootCertificates,
                SigningCertificate = signingCertificate
            };
            HashToSign = hashToSign;

            // A null signingCertificate gives a null OID through ?., so IsEcdsaSig becomes false
            // instead of throwing.
            string pubKeyOid = signingCertificate?.PublicKey.Oid.Value;
            IsEcdsaSig = pubKeyOid != null && pubKeyOid.Equals(global::ResourceStringDecoder.GetString(126540004));
        }

        /// <summary>
        /// Wraps the digest in a CmsProcessableHash, so PrepareDocument works without the document
        /// bytes.
        /// </summary>
        public byte[] PrepareDocumentUseHash(byte[] hash, Pkcs7Configuration configuration)
        {
            return PrepareDocument(new CmsProcessableHash(hash), configuration);
        }
    }
}
