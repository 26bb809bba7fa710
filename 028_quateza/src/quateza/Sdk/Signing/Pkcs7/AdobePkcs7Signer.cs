/*
 * Signs the inherited data and certificate as CMS and returns the encoded bytes. It adds
 * Adobe-style revocation attributes built from an OCSP response or CRL data when either is
 * supplied.
 */
using Org.BouncyCastle.Cms;
using quateza.Sdk.CryptoUtilities.Digests;

namespace quateza.Sdk.Signing.Pkcs7
{
    public class AdobePkcs7Signer : Pkcs7Signer
    {
        public byte[] SignData(Digest.DigestAlgorithms sigAlg, bool detached, byte[] ocspResponse, byte[] crlData)
        {
            DefaultSignedAttributeTableGenerator revocationInformation = null;

            // With neither input, the generator stays null and is passed on that way to the base
            // SignData.
            if (ocspResponse != null || crlData != null)
            {
                revocationInformation = GetAdobeRevocationInformation(ocspResponse, crlData, null);
            }

            CmsSignedData signedMessage = SignData(_signingCertificate, _data, detached, sigAlg, revocationInformation);

            return EncodeSignedCms(signedMessage);
        }
    }
}
