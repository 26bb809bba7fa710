/*
 * Builds a PKCS #7 external signer from already encoded CMS data and a precomputed hash. It can
 * also prepare a CMS from a hash instead of the document content.
 */
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Cms;
using quateza.Sdk.CryptoUtilities.Digests;

namespace quateza.Sdk.Signing.Pkcs7
{
    /// <summary>
    /// Adobe PKCS #7 external signer
    /// </summary>
    public class AdobePkcs7ExternalSigner : Pkcs7ExternalSigner
    {
        public AdobePkcs7ExternalSigner(byte[] encoded, Digest.DigestAlgorithms signatureAlgorithm, byte[] hashToSign, X509Certificate2 signingCertificate, System.Collections.Generic.List<X509Certificate2> rootCertificates)
        {
            Prepared = true;
            DummyCms = new CmsSignedData(encoded);
            // Converts the digest enum into the signer's algorithm form through IPkcs7Signer.
            SignatureAlgorithm = IPkcs7Signer.MapSignatureAlgorithms(signatureAlgorithm);
            Configuration = new Pkcs7Configuration { RootCertificateChain = rootCertificates, SigningCertificate = signingCertificate };
            HashToSign = hashToSign;
        }

        public byte[] PrepareDocumentUseHash(byte[] hash, Pkcs7Configuration configuration)
        {
            // Wraps the hash as CMS content, so PrepareDocument works from the hash alone.
            var cmsProcessableHash = new BouncyWrapper.CmsProcessableHash(hash);
            return PrepareDocument(cmsProcessableHash, configuration);
        }
    }
}
