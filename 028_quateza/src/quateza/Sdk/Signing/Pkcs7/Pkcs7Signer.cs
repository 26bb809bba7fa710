/*
 * Creates an attached or detached CMS signature in one step when the certificate's private key is
 * available locally, unlike the two-phase external signer.
 */
namespace quateza.Sdk.Signing.Pkcs7
{
    using Org.BouncyCastle.Cms;
    using Org.BouncyCastle.Crypto;
    using Org.BouncyCastle.Security;

    using quateza.Sdk.Signing.Common;

    public class Pkcs7Signer : IPkcs7Signer
    {
        /// <summary>
        /// Rejects null data, a null configuration or certificate, and a certificate without a
        /// private key. It then converts the certificate and key to BouncyCastle types, signs with
        /// no extra signed attributes (null), and returns the encoded CMS.
        /// </summary>
        public static byte[] SigndData(byte[] data, Pkcs7Configuration configuration)
        {
            if (data == null)
            {
                throw new System.ArgumentNullException("data");
            }

            if (configuration == null)
            {
                throw new System.ArgumentNullException("configuration");
            }

            if (configuration.SigningCertificate == null)
            {
                throw new System.ArgumentNullException("SigningCertificate");
            }

            if (!configuration.SigningCertificate.HasPrivateKey)
            {
                throw new System.ArgumentException("Certificate given for signing doesn't have a private key!");
            }

            var signingCertificate = DotNetUtilities.FromX509Certificate(configuration.SigningCertificate);
            AsymmetricCipherKeyPair privateKey = GetPrivateKey(configuration.SigningCertificate.PrivateKey);
            return EncodeSignedCms(
                Sign(
                    signingCertificate,
                    privateKey,
                    new CmsProcessableByteArray(data),
                    null,
                    configuration));
        }
    }
}
