namespace quateza.Sdk.Pdf.PdfVerification
{
    using System;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using Org.BouncyCastle.Crypto.Parameters;
    using Org.BouncyCastle.Crypto.Encodings;
    using Org.BouncyCastle.Crypto.Engines;
    using Org.BouncyCastle.Asn1.X9;
    using Org.BouncyCastle.Crypto;
    using Org.BouncyCastle.Math;
    using quateza.Sdk.Utilities.Xml;

    /// <summary>
    /// Data structure for encrypted biometric signing container.
    /// </summary>
    /// <remarks>If you want to decrypt/access the encrypted pen signature, you may need to use 
    /// <see href="https://www.nuget.org/packages/BouncyCastle/1.8.1">BouncyCastle.dll</see> additionally to this SDK 
    /// so that for an EllipticCurve Diffie-Hellman Cryptography (ECDH) exchange the symmetric one-time encryption key can be retrieved/decrypted.</remarks>
    public class BiometricData
    {
        /// <summary>
        /// An empty container, for signatures without biometric data.
        /// </summary>
        public BiometricData()
        {
        }

        /// <summary>
        /// Constructor for encrypted biometric signing container.
        /// </summary>
        /// <param name="encryptedPenSignature">The encrypted pen signature stored as signing container binary in the signing plugin format,
        /// or the legacy word doc container format (pen signature in base 64).</param>
        /// <param name="encryptionCertificate">The certificate to encrypt the encryptedPenSignature.</param>
        /// <param name="version">The pen signature version.</param>
        public BiometricData(byte[] encryptedPenSignature, X509Certificate2 encryptionCertificate, EncryptedPenSigVersions version)
        {
      	    // Nothing is validated here: null data, a null certificate and the default version are
      	    // accepted. The decrypt methods check these only when they are called.
      	    EncryptedPenSignature = encryptedPenSignature;
	        EncryptionCertificate = encryptionCertificate;
	        PenSignatureVersion = version;
        }

        private byte[] _encryptedPenSignature;
        /// <summary>
        /// The encrypted pen signature data.
        /// Contains either a signing plugin binary signing container, or the legacy word doc container format (pen signature in base 64).
        /// </summary>
        public byte[] EncryptedPenSignature 
        {
            get => _encryptedPenSignature;
            set => _encryptedPenSignature = value;
        }

        private X509Certificate2 _encryptionCertificate;
        /// <summary>
        /// Certificate for encryption of biometric signing container content.
        /// </summary>
        public X509Certificate2 EncryptionCertificate 
        {
            get => _encryptionCertificate;
            set => _encryptionCertificate = value;
        }

        private EncryptedPenSigVersions _signatureVersion;
        /// <summary>
        /// The version used of the encrypted pen signature.
        /// </summary>
        public EncryptedPenSigVersions PenSignatureVersion 
        {
            get => _signatureVersion;
            set => _signatureVersion = value;
        }

        /// <summary>
        /// Retrieves the biometric pen signing container data as an xml object.
        /// </summary>
        /// <returns>An object of type <see cref="T:System.Xml.XmlDocument"/></returns>
        public XmlDocument ToXmlContainer()
        {
            // This guard is needed because PdfVerificationResult creates a placeholder instance
            // whose data is null.
            if (EncryptedPenSignature == null)
            {
                throw new System.ArgumentNullException(Strings.EncryptedPenSigInitError);
            }
            // Only the EncContainer version is read as XML. Every other version goes through
            // DecryptLegacySignature instead.
            if (PenSignatureVersion != EncryptedPenSigVersions.EncContainer)
            {
                throw new System.ArgumentException(string.Format(Strings.WrongPenSigDecryptVersion, EncryptedPenSigVersions.EncContainer, PenSignatureVersion));
            }

            // The bytes are decoded as UTF-32, four bytes per character. The container must have
            // been written in that encoding or the XML text will be garbled.
            return SafeXmlDocument.FromString(Encoding.UTF32.GetString(EncryptedPenSignature), false);
        }

        /// <summary>
        /// Retrieves the plain stored biometric pen signing container data from the legacy word doc container format (pen signature in base 64) as string.
        /// </summary>
        /// <param name="decryptionCertificate">The decryption certificate</param>
        /// <returns></returns>
        public string DecryptLegacySignature(X509Certificate2 decryptionCertificate)
        {
            if (EncryptedPenSignature == null)
            {
                throw new System.ArgumentNullException(Strings.EncryptedPenSigInitError);
            }
            // Legacy decryption accepts every version except EncContainer, the exact opposite of
            // ToXmlContainer.
            if (PenSignatureVersion == EncryptedPenSigVersions.EncContainer)
            {
                throw new System.ArgumentException(string.Format(Strings.WrongPenSigDecryptVersion, PenSignatureVersion));
            }

            // These argument checks sit outside the try block below, so their exceptions reach the
            // caller unwrapped.
            if (decryptionCertificate == null)
            {
                throw new System.ArgumentNullException(quateza.Sdk.Strings.DecryptionCertificate_name);
            }

            if (!decryptionCertificate.HasPrivateKey)
            {
                throw new System.ArgumentException(Strings.DecryptionCertificate_without_private);
            }

            // Stays null unless the symmetric decryption below completes.
            byte[] pSymData = null;
            try
            {
                // A private key that is not RSA makes this cast throw. The outer catch then wraps
                // that exception.
                RSA privateKey = (RSA)decryptionCertificate.PrivateKey;
                // The legacy layout is [RSA-encrypted key][IV][ciphertext]. KeySize >> 3 turns
                // bits into bytes, so a 2048-bit key gives a 256-byte first block.
                byte[] encryptedKeyData = new byte[privateKey.KeySize >> 3];
                // Input shorter than the key block makes BlockCopy throw, which surfaces as
                // DecryptingBiometricsFailed.
                Buffer.BlockCopy(EncryptedPenSignature, 0, encryptedKeyData, 0, encryptedKeyData.Length);
                RSAPKCS1KeyExchangeDeformatter RSADeformatter = new RSAPKCS1KeyExchangeDeformatter(privateKey);
                byte[] pKeyData;
                RSADeformatter.SetKey(privateKey);
                try
                {
                    // If this fails with a message mentioning Diffie-Hellman, the same block is
                    // decrypted again through BouncyCastle. Any other failure is rethrown.
                    pKeyData = RSADeformatter.DecryptKeyExchange(encryptedKeyData);
                }
                catch (Exception ex)
                {
                    // e.g. "Key is not a Diffie-Hellman public key"
                    if (ex.Message.Contains("Diffie-Hellman"))
                    {
                        //https://msdn.microsoft.com/en-us/library/windows/desktop/aa379786(v=vs.85).aspx
                        //Connected to Microsoft CryptoApi (which has no ECDH implementation):
                        // => The combination of a ECDH certificate with Microsofts CryptoApi some how works to lie around the different providers,
                        // but NOT indepently from that! Need to use correct provider everywhere up to a specific class instance!
                        pKeyData = decryptKeyDiffieHellman(decryptionCertificate, encryptedKeyData);
                    }
                    else
                    {
                        // The bare throw keeps the original stack trace. The outer catch still
                        // wraps it.
                        throw;
                    }
                }
                // A null key is turned into a failure here, before it can reach CreateDecryptor.
                if (pKeyData == null)
                {
                    throw new System.Exception(Strings.DecryptionSymmetricKeyFailed);
                }
                SymmetricAlgorithm dec;
                // the following try catch block may throw PlatformNotSupportedException on some platforms
                try {
                    dec = SymmetricAlgorithm.Create();
                }
                catch (PlatformNotSupportedException)
                {
                    // With BlockSize 128 the IV read below is 16 bytes long.
                    dec = new AesManaged()
                    {
                        KeySize = 256,
                        Mode = CipherMode.CBC,
                        Padding = PaddingMode.PKCS7,
                        BlockSize = 128
                    };
                }

                if(dec != null) {
                    // The IV length follows the chosen algorithm's block size. With a 2048-bit key
                    // and a 16-byte IV, the IV is read from offsets 256 to 271.
                    byte[] data = new byte[dec.IV.Length];
                    Buffer.BlockCopy(EncryptedPenSignature, encryptedKeyData.Length, data, 0, data.Length);
                    // The key and IV are passed in explicitly, so the algorithm's own random key
                    // is not used. Ciphertext runs from offset key block + IV to the end, for
                    // example from 272 in the case above.
                    pSymData = dec.CreateDecryptor(pKeyData, data).TransformFinalBlock(EncryptedPenSignature, encryptedKeyData.Length + (data.Length),
                    EncryptedPenSignature.Length - (encryptedKeyData.Length + (data.Length)));
                }
                dec?.Dispose();
            }
            catch (System.Exception e)
            {
                // Every failure inside the try block, including ones from the fallback path,
                // reaches the caller as this single exception type. The original is kept as the
                // inner exception.
                throw new System.Exception(Strings.DecryptingBiometricsFailed, e);
            }
            // ASCII decoding turns any byte above 0x7F into '?'.
            return (new ASCIIEncoding().GetString(pSymData));
        }

        /// <summary>
        /// Decrypts one PKCS#1 v1.5 block with BouncyCastle, using the certificate's private key
        /// after converting it to a BouncyCastle key pair.
        /// </summary>
        private static byte[] decryptKeyDiffieHellman(X509Certificate2 cert, byte[] data)
        {
            AsymmetricCipherKeyPair keyPair;
            try
            {
                // Conversion exports the private parameters. A key that cannot be exported fails
                // here, and that failure is rethrown as ApplicationException.
                keyPair = getKeyPair(cert.PrivateKey);
            }
            catch (CryptographicException e)
            {
                //https://msdn.microsoft.com/en-us/library/windows/desktop/aa379786(v=vs.85).aspx
                //Connected to Microsoft CryptoApi (which has no ECDH implementation):
                // => The combination of a ECDH certificate with Microsofts CryptoApi some how works to lie around the different providers,
                // but NOT indepently from that! Need to use correct provider everywhere up to a specific class instance!
                throw new ApplicationException(Strings.BcKeypairConversionFailled, e);
            }

            // false selects decryption. Pkcs1Encoding strips the PKCS#1 v1.5 padding from the
            // result.
            var cipher = new Pkcs1Encoding(new RsaEngine());
            cipher.Init(false, keyPair.Private);

            // The whole input is treated as one block, which is the size of the RSA modulus in
            // bytes.
            return cipher.ProcessBlock(data, 0, data.Length);
        }

        /// <summary>
        /// Converts an <seealso cref="AsymmetricAlgorithm"/> to <seealso cref="AsymmetricCipherKeyPair"/> using BouncyCastle
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private static AsymmetricCipherKeyPair getKeyPair(AsymmetricAlgorithm key)
        {
            // Only DSA, RSA and ECDsa keys are converted. Any other key type ends in the
            // ArgumentException below.
            if (key is DSA)
            {
                return getKeyPair(((DSA)key).ExportParameters(true));
            }

            if (key is RSA)
            {
                return getKeyPair(((RSA)key).ExportParameters(true));
            }

            if (key is ECDsa)
            {
                return getKeyPair(((ECDsa)key).ExportParameters(true));
            }

            throw new ArgumentException(Strings.InvalidPrivateKey, "key");
        }

        /// <summary>
        /// Convert a DSACryptoServiceProvider DSAParameters object into a BouncyCastle AsymmetricCipherKeyPair object.
        /// </summary>
        private static AsymmetricCipherKeyPair getKeyPair(DSAParameters dp)
        {
            // Seed and Counter are carried over only when a seed exists. Otherwise the parameters
            // have no validation data.
            DsaValidationParameters validationParameters = dp.Seed != null
                ? new DsaValidationParameters(dp.Seed, dp.Counter)
                : null;

            // Sign 1 reads each .NET byte array as an unsigned big-endian magnitude, so a leading
            // byte of 0x80 or more never makes a value negative.
            var parameters = new DsaParameters(new BigInteger(1, dp.P),
                new BigInteger(1, dp.Q),
                new BigInteger(1, dp.G),
                validationParameters);

            DsaPublicKeyParameters pub = new DsaPublicKeyParameters(new BigInteger(1, dp.Y), parameters);
            DsaPrivateKeyParameters priv = new DsaPrivateKeyParameters(new BigInteger(1, dp.X), parameters);

            return new AsymmetricCipherKeyPair(pub, priv);
        }

        /// <summary>
        /// Convert a RSACryptoServiceProvider RSAParameters object into a BouncyCastle AsymmetricCipherKeyPair object.
        /// </summary>
        private static AsymmetricCipherKeyPair getKeyPair(RSAParameters rp)
        {
            var modulus = new BigInteger(1, rp.Modulus);
            // For example, exponent bytes { 0x01, 0x00, 0x01 } give 65537.
            var publicExponent = new BigInteger(1, rp.Exponent);

            var pub = new RsaKeyParameters(false, modulus, publicExponent);

            // The CRT form needs all of D, P, Q, DP, DQ and InverseQ, so ExportParameters(true)
            // must supply every private field.
            var priv = new RsaPrivateCrtKeyParameters(
                modulus, publicExponent,
                new BigInteger(1, rp.D),
                new BigInteger(1, rp.P),
                new BigInteger(1, rp.Q),
                new BigInteger(1, rp.DP),
                new BigInteger(1, rp.DQ),
                new BigInteger(1, rp.InverseQ));

            return new AsymmetricCipherKeyPair(pub, priv);
        }

        /// <summary>
        /// Convert a ECCsp.ECParameters object into a BouncyCastle AsymmetricCipherKeyPair object.
        /// </summary>
        private static AsymmetricCipherKeyPair getKeyPair(ECParameters dp)
        {
            // The curve is resolved from its OID, else from its friendly name, so the key has to
            // use a named curve that BouncyCastle's table knows.
            return global::quateza.Sdk.Crypto.Utilities.Utilities.GetECDsaKeyPair(dp);
        }
    }

}
