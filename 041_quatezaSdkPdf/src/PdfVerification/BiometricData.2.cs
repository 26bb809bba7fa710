using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using quateza.Sdk.Licensing;
using Xml = quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Pdf.PdfVerification
{
    /// <summary>
    /// Class holding information about verified encrypted biometric data.
    /// </summary>
    public class BiometricData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="encryptedPenSignature">Encrypted PenSignature</param>
        /// <param name="encryptionCertificate">The encryption certificate.</param>
        /// <param name="version">Specifies the version of the encrypted pensignature: Legacy, Xmp or EncContainer.</param>
        public BiometricData(byte[] encryptedPenSignature, X509Certificate2 encryptionCertificate, EncryptedPenSigVersions version)
        {
            EncryptedPenSignature = encryptedPenSignature;
            EncryptionCertificate = encryptionCertificate;
            PenSignatureVersion = version;
        }
        #region public properties
        /// <summary>
        /// The biometric data encrypted with EncryptionCertificate.
        /// </summary>
        public byte[] EncryptedPenSignature { get; set; }
        /// <summary>
        /// The public key certificate used to encrypt BiometricData. The corresponding private key can be used to decrypt BiometricData.
        /// </summary>
        public X509Certificate2 EncryptionCertificate { get; set; }
        /// <summary>
        /// Specifies the version of the encrypted pensignature: Legacy, Xmp or EncContainer.
        /// </summary>
        public EncryptedPenSigVersions PenSignatureVersion { get; set; }
        #endregion

        #region public methods
        /// <summary>
        /// Only valid if the <see cref="BiometricData"/> was created from a signer.
        /// Returns the <see cref="BiometricData"/> as an <see cref="System.Xml.XmlDocument"/>.
        /// </summary>
        /// <returns>The <see cref="System.Xml.XmlDocument"/> representation of the <see cref="BiometricData"/>.</returns>
        public XmlDocument ToXmlContainer()
        {
            // The null check runs first, so an empty instance reports the missing payload rather
            // than a version mismatch.
            if (EncryptedPenSignature == null)
                throw new ArgumentNullException("EncryptedPenSignature");

            if (PenSignatureVersion != EncryptedPenSigVersions.EncContainer)
                throw new ArgumentException(string.Format("BiometricData.ToXmlContainer() may only be called if the PenSignatureVersion is \"{0}\" but it was \"{1}\".", EncryptedPenSigVersions.EncContainer, PenSignatureVersion));

            // The payload is read as UTF-32 text, four bytes per character, so a 1,000-character
            // XML container takes 4,000 bytes; bytes in another encoding will not decode to the
            // original text.
            return Xml.SafeXmlDocument.FromString(System.Text.Encoding.UTF32.GetString(EncryptedPenSignature), false);
        }

        /// <summary>
        /// This method is used for decrypting an encrypted streams.
        /// 
        /// Stream Mode: The encryption algorithm is passed a key and the stream to encrypt as a parameters. 
        /// The key argument specifies the path to the public key pair that is used to decrypt the encrypted Session Key. 
        /// The resulting Key and IV (as a single byte array) are used to decrypt the encrypted source stream. 
        /// The input stream contains the encrypted session key followed by the actual stream encrypted. 
        /// The method will then return the decrypted bytes as a decrypted Base64 encoded string.
        /// </summary>
        /// <param name="decryptionCertificate">The certificate containing the PrivateKey used to decrypt BiometricData.</param>
        /// <returns>The decrypted <see cref="BiometricData"/>.</returns>
        /// <exception cref="CryptographicException">Thrown when decryption cannot be executed.</exception>
        public string DecryptLegacySignature(X509Certificate2 decryptionCertificate)
        {

            byte[] encryptedBioDataStream;
            RSACryptoServiceProvider encryptionPubKey;
            RSAPKCS1KeyExchangeDeformatter deformatter;

            if (EncryptedPenSignature == null)
                throw new ArgumentNullException("EncryptedPenSignature");

            // Legacy and Xmp payloads both take this path; only EncContainer is turned away.
            if (PenSignatureVersion == EncryptedPenSigVersions.EncContainer)
                throw new ArgumentException(string.Format("BiometricData.DecryptLegacySignature() may not be called if the PenSignatureVersion is \"{0}\".", PenSignatureVersion));

            if (decryptionCertificate == null)
                throw new ArgumentNullException("decryptionCertificate");

            // These argument checks sit outside the try block, so they surface as argument
            // exceptions rather than as the wrapped decryption error.
            if (!decryptionCertificate.HasPrivateKey)
                throw new ArgumentException("decryptionCertificate.HasPrivateKey == false");

            byte[] encryptedSessionKey;
            byte[] IV;
            SymmetricAlgorithm SA = null;

            try
            {
                // The explicit cast throws if the private key is not an RSACryptoServiceProvider;
                // the outer catch wraps that like any other failure.
                RSACryptoServiceProvider privateKey = (RSACryptoServiceProvider)decryptionCertificate.PrivateKey;
                encryptionPubKey = privateKey;

                // Payload layout is RSA-encrypted session key, then IV, then ciphertext. The first
                // part is one modulus long: KeySize >> 3 turns bits into bytes, so a 2048-bit key
                // reads 256 bytes. A shorter payload makes BlockCopy throw.
                byte[] encryptedSessionKeyTemp = new byte[encryptionPubKey.KeySize >> 3];
                Buffer.BlockCopy(EncryptedPenSignature, 0, encryptedSessionKeyTemp, 0, encryptedSessionKeyTemp.Length);
                encryptedSessionKey = encryptedSessionKeyTemp;
                deformatter = new RSAPKCS1KeyExchangeDeformatter(encryptionPubKey);
                deformatter.SetKey(encryptionPubKey);

                // BEGIN - workaround for .net issue where RSA with null-padding is not supported by the used .net native library.

                // Try to decrypt using .NET
                try
                {
                    // Only the exact framework message checked below switches to BouncyCastle; any
                    // other failure is rethrown and then wrapped by the outer catch.
                    encryptedBioDataStream = deformatter.DecryptKeyExchange(encryptedSessionKey);

                }
                catch (Exception e)
                {   
                    // check for the null-padding problem in the .net native library.
                    if (e.Message.Contains("Currently the framework only allows PKCS#1 padded RSA decryption."))
                    {
                        // try to decrypt using BouncyCastle
                        encryptedBioDataStream = BouncyCastleDecryptKeyExchange(decryptionCertificate, encryptedSessionKey);
                    }
                    else
                    {
                        throw;
                    }
                }

                // END - workaround for .net issue

                if (encryptedBioDataStream == null)
                    throw new Exception("RSA decryption failed (Result was null). ");

                // The framework's default algorithm must match the one used when encrypting, and
                // its IV length fixes where the ciphertext begins: with a 2048-bit key and a
                // 16-byte IV the ciphertext starts at offset 272.
                SA = SymmetricAlgorithm.Create();
     
                IV = new Byte[SA.IV.Length];
                Buffer.BlockCopy(EncryptedPenSignature, encryptedSessionKey.Length, IV, 0, IV.Length);
                // Everything after the key and IV is decrypted in one call with the algorithm's
                // default mode and padding, so these must match the encrypting side.
                byte[] decryptedPenSignature = SA.CreateDecryptor(encryptedBioDataStream, IV).TransformFinalBlock(EncryptedPenSignature, encryptedSessionKey.Length + IV.Length, EncryptedPenSignature.Length - (encryptedSessionKey.Length + IV.Length));

                // Decoded as ASCII, so any byte above 0x7F becomes '?'.
                return new System.Text.ASCIIEncoding().GetString(decryptedPenSignature);
            }
            catch (Exception e)
            {
                // Every failure inside the try, including the BouncyCastle path, reaches the
                // caller as this exception with the cause as its inner exception.
                throw new Exception("Decryption error. Are you using the correct decryption certificate?", e);
            }
            finally 
            {
                // SA stays null when the failure happens before it is created.
                if (SA != null)
                    SA.Dispose();
            }

        }

        /// <summary>
        /// Try to decrypt using BouncyCastle
        /// </summary>
        private static byte[] BouncyCastleDecryptKeyExchange(X509Certificate2 decryptionCertificate, byte[] encryptedSessionKey)
        {
            AsymmetricCipherKeyPair keyPair;
            try
            {
                // ExportParameters(true) in GetKeyPair throws CryptographicException when the
                // private key cannot be exported; that case is reported as an unsupported key.
                keyPair = GetKeyPair(decryptionCertificate.PrivateKey);
            }
            catch (CryptographicException e)
            {
                throw new ApplicationException("Unable to decrypt with BouncyCastle: Invalid or unsupported private key.", e);
            }

            // PKCS#1 v1.5 unwrapping with the private key; passing false to Init selects
            // decryption.
            IAsymmetricBlockCipher e2 = new Pkcs1Encoding(new RsaEngine());
            e2.Init(false, keyPair.Private);
            return e2.ProcessBlock(encryptedSessionKey, 0, encryptedSessionKey.Length);
        }

        /// <summary>
        /// For our purposes, the <see href="http://sourceforge.net/p/bouncycastle/code/630/tree/trunk/csharp/crypto/src/security/DotNetUtilities.cs#l122">
        /// BouncyCastle.Org.System.Security.Cryptography.DotNetUtilities.GetKeyPair</see> method is broken since it does not support DSACryptoServiceProvider,
        /// so we reimplement that method here in a working way.
        /// </summary>
        private static AsymmetricCipherKeyPair GetKeyPair(AsymmetricAlgorithm privateKey)
        {
            // Keys are matched by runtime type in the order DSA, RSA, ECDsa; any other type throws
            // ArgumentException, which the BouncyCastle caller does not translate.
            DSACryptoServiceProvider dsaPrivateKey = privateKey as DSACryptoServiceProvider;
            if (dsaPrivateKey != null)
                return GetDsaKeyPair(dsaPrivateKey.ExportParameters(true));

            RSACryptoServiceProvider rsaPrivateKey = privateKey as RSACryptoServiceProvider;
            if (rsaPrivateKey != null)
                return GetRsaKeyPair(rsaPrivateKey.ExportParameters(true));

            ECDsa ecdsaPrivateKey = privateKey as ECDsa;
            if (ecdsaPrivateKey != null)
                return GetEcKeyPair(ecdsaPrivateKey.ExportParameters(true));

            throw new ArgumentException("Unrecognized AsymmetricAlgorithm.", "privateKey");
        }

        private static AsymmetricCipherKeyPair GetDsaKeyPair(System.Security.Cryptography.DSAParameters dp)
        {
            // Validation parameters are built only when a seed is present, since the counter means
            // nothing without it.
            var dsaValidationParameters = dp.Seed != null
                ? new DsaValidationParameters(dp.Seed, dp.Counter)
                : null;
            // Sign 1 reads each byte array as an unsigned big-endian magnitude, so a leading 0x80
            // byte still gives a positive number.
            var dsaParameters = new DsaParameters(new BigInteger(1, dp.P), new BigInteger(1, dp.Q), new BigInteger(1, dp.G), dsaValidationParameters);
            var publicKey = new DsaPublicKeyParameters(new BigInteger(1, dp.Y), dsaParameters);
            var privateKey = new DsaPrivateKeyParameters(new BigInteger(1, dp.X), dsaParameters);
            return new AsymmetricCipherKeyPair(publicKey, privateKey);
        }

        private static AsymmetricCipherKeyPair GetRsaKeyPair(System.Security.Cryptography.RSAParameters rp)
        {
            BigInteger modulus = new BigInteger(1, rp.Modulus), exponent = new BigInteger(1, rp.Exponent);
            RsaKeyParameters publicKey = new RsaKeyParameters(false, modulus, exponent);
            // Every CRT component must be present; ExportParameters(true) supplies them for an
            // exportable key.
            RsaPrivateCrtKeyParameters privateKey = new RsaPrivateCrtKeyParameters(
                modulus, exponent, new BigInteger(1, rp.D), new BigInteger(1, rp.P),
                new BigInteger(1, rp.Q), new BigInteger(1, rp.DP), new BigInteger(1, rp.DQ),
                new BigInteger(1, rp.InverseQ));
            return new AsymmetricCipherKeyPair(publicKey, privateKey);
        }

        private static AsymmetricCipherKeyPair GetEcKeyPair(System.Security.Cryptography.ECParameters ep)
        {
            // The curve is resolved through its OID friendly name, so only named curves found in
            // BouncyCastle's table can be converted.
            var domainParameters = new ECDomainParameters(ECNamedCurveTable.GetByName(ep.Curve.Oid.FriendlyName));
            var publicKey = new ECPublicKeyParameters(domainParameters.Curve.CreatePoint(new BigInteger(1, ep.Q.X), new BigInteger(1, ep.Q.Y)), domainParameters);
            var privateKey = new ECPrivateKeyParameters(new BigInteger(1, ep.D), domainParameters);
            return new AsymmetricCipherKeyPair(publicKey, privateKey);
        }
        #endregion
    }

}
