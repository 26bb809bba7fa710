/*
 * Signs a byte array in one step with the configured certificate's own private key and returns
 * encoded CMS, checking every argument before any conversion.
 */
using System;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

namespace quateza.Sdk.Signing.Pkcs7
{
    /// <inheritdoc />
    public class Pkcs7Signer : IPkcs7Signer
    {
        /// <summary>
        /// Signs the provided data according to the configuration (which cert to use etc).
        /// </summary>
        public static byte[] SigndData(byte[] data, Pkcs7Configuration configuration)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (configuration == null)
                throw new ArgumentNullException("configuration");
            // The exception reports the parameter name as configuration.SigningCertificate.
            if (configuration.SigningCertificate == null)
                throw new ArgumentNullException(string.Format("{0}.SigningCertificate", "configuration"));
            // Without a private key nothing could be signed locally.
            if (!configuration.SigningCertificate.HasPrivateKey)
                throw new ArgumentException("Signing certificate must provide a private key.");

            var cert = DotNetUtilities.FromX509Certificate(configuration.SigningCertificate);
            // GetPrivateKey turns the certificate's .NET private key into the key pair that Sign
            // takes.
            AsymmetricCipherKeyPair key = IPkcs7Signer.GetPrivateKey(configuration.SigningCertificate.PrivateKey);

            // No signed attribute generator is passed here, whereas the external signer builds one
            // in PrepareDocument.
            var signerInfos = IPkcs7Signer.Sign(cert, key, new CmsProcessableByteArray(data), null, configuration);

            var signed = IPkcs7Signer.EncodeSignedCms(signerInfos);
            return signed;
        }
    }
}
