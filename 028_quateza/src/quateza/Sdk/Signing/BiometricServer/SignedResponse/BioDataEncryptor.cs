/*
 * Protects the biometric XML of a signature data container with hybrid encryption and restores it
 * again. EncryptBioData canonicalizes the container to UTF-8 XML and hashes those bytes. It then
 * encrypts them with a fresh 256-bit Rijndael key in CBC/PKCS7 and wraps key plus IV once per RSA
 * certificate into the returned BioData. DecryptBioData finds each recorded certificate in the My
 * store by thumbprint, unwraps key and IV with the first private key that works, then decrypts and
 * parses the XML. VerifySignatureDataContainerIntegrity recomputes the hash through the same
 * canonical serialization and compares it with the stored one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Xml;
using BiometricServerResponse;
using quateza.Sdk.Signing.XmlDSig;
using Signature = quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Signing.BiometricServer.SignedResponse
{
    /// <summary>
    /// Holds no fields, so each call builds its own crypto objects and one instance can serve
    /// several calls in turn.
    /// </summary>
    public class BioDataEncryptor
    {
        #region Public methods

        /// <summary>
        /// This method can be used to encrypt the biometric data of a given signature data container 
        /// with the public keys of a list of given X509 certificates. The decryrption of this data can 
        /// then be done with the corresponding private keys.
        /// </summary>
        /// <param name="sigDataContainer">the signature data container to encrypt</param>
        /// <param name="encryptionCertificates">the list of certificates that shall be used for 
        /// encrypting the biometric data (from this certificates public keys are used)</param>
        /// <param name="bioDataHashAlgorithm">the hash algorithm to be used for computing the hash value of 
        /// the unencrypeted biometric data.</param>
        /// <returns>returns the encrypted biometric data</returns>
        public BioData EncryptBioData(Signature.SignatureDataContainer sigDataContainer,
                                      X509Certificate2[] encryptionCertificates,
                                      XmlDSigSignatureAlgorithm bioDataHashAlgorithm)
        {
            // check the parameters
            if (sigDataContainer == null)
            {
                throw new ArgumentNullException("sigDataContainer");
            }
            // An empty array is rejected like null, since the session key would otherwise have no
            // wrapped copy at all.
            if (encryptionCertificates == null || encryptionCertificates.Length <= 0)
            {
                throw new ArgumentNullException("encryptionCertificates");
            }
            X509KeyUsageExtension keyUsageExtension = null;
            for (int nIdx = 0; nIdx < encryptionCertificates.Length; nIdx++)
            {
                X509Certificate2 currentCert = encryptionCertificates[nIdx];
                if (currentCert == null)
                {
                    throw new ArgumentException("Null certificate detected at index " + nIdx +
                                                ".");
                }
                // Only RSA public keys pass, because the session key is later wrapped with
                // RSACryptoServiceProvider.
                if (currentCert.GetKeyAlgorithm() != "1.2.840.113549.1.1.1" /*RSA*/ )
                {
                    throw new ArgumentException("Only RSA supported as encryption algorithm " + 
                                        "but certificate " + currentCert.Subject + " uses another algorithm.");
                }

                // Scans the certificate's extensions and stops at the first key usage extension.
                foreach (X509Extension currentExtension in currentCert.Extensions)
                {
                    if (currentExtension is X509KeyUsageExtension)
                    {
                        keyUsageExtension = (X509KeyUsageExtension) currentExtension;
                        break;
                    }
                }

                // When a key usage extension has been found, its flags must include
                // DataEncipherment, otherwise the call fails before anything is encrypted.
                if (keyUsageExtension != null)
                {
                    if ((keyUsageExtension.KeyUsages & X509KeyUsageFlags.DataEncipherment) != X509KeyUsageFlags.DataEncipherment)
                    {
                        throw new ArgumentException("Only certificates with key usage " +
                                                    "data encipherment are supported but " +
                                                    "certificate " + currentCert.Subject + " " +
                                                    "doesnt have this as key usage.");
                    }
                }
            }

            // create a new instance of BioData
            BioData fullBioData = new BioData();

            // convert the signature data container to canonical UTF-8 XML bytes
            byte[] signatureBioData = ConvertSignatureDataContainerToXmlStreamInUTF8(sigDataContainer);

            SymmetricAlgorithm symmAlgoCrypto;
            // create the hash value of the signatureBioData and also set the hash algorithm information
            switch (bioDataHashAlgorithm)
            {
                // The hash covers the plain canonical bytes, not the ciphertext, so a decrypted
                // container can be checked later. Each case stores the OID that
                // VerifySignatureDataContainerIntegrity maps back to the same algorithm.
                case XmlDSigSignatureAlgorithm.MD5:

                    fullBioData.BioDataHash = MD5.Create().ComputeHash(signatureBioData);
                    fullBioData.HashAlgOid = "1.2.840.113549.2.5";

                    break;

                case XmlDSigSignatureAlgorithm.Sha1:

                    fullBioData.BioDataHash = SHA1.Create().ComputeHash(signatureBioData);
                    fullBioData.HashAlgOid = "1.3.14.3.2.26";

                    break;

                case XmlDSigSignatureAlgorithm.Sha256:

                    fullBioData.BioDataHash = SHA256.Create().ComputeHash(signatureBioData);
                    fullBioData.HashAlgOid = "2.16.840.1.101.3.4.2.1";

                    break;

                case XmlDSigSignatureAlgorithm.Sha512:

                    fullBioData.BioDataHash = SHA512.Create().ComputeHash(signatureBioData);
                    fullBioData.HashAlgOid = "2.16.840.1.101.3.4.2.3";

                    break;

                // SHA-224, SHA-384 and any other value throw before any encryption work is done.
                case XmlDSigSignatureAlgorithm.Sha224:
                case XmlDSigSignatureAlgorithm.Sha384:
                default:

                    throw new ArgumentException("Unsupported hash algorithm for bio data " + 
                                        bioDataHashAlgorithm + " (only SHA256 and SHA512 allowed).");
            }

            #region Encrypt data first symmetrically

            // encrypt the biometric data symmetrically
            symmAlgoCrypto = SymmetricAlgorithm.Create("Rijndael");
            // Setting KeySize discards any key already generated, so a random key and IV are
            // created when first read, here by CreateEncryptor and later for the session key. With
            // Rijndael's default 128-bit block the IV is 16 bytes.
            symmAlgoCrypto.KeySize = 256;
            symmAlgoCrypto.Mode = CipherMode.CBC;
            symmAlgoCrypto.Padding = PaddingMode.PKCS7;
            ICryptoTransform encryptor = symmAlgoCrypto.CreateEncryptor();
            // The whole canonical buffer is encrypted in one call. PKCS7 always adds 1 to 16
            // bytes, so 100 plaintext bytes become 112 ciphertext bytes and 112 become 128.
            byte[] encryptedData = encryptor.TransformFinalBlock(signatureBioData, 0, signatureBioData.Length);

            fullBioData.EncryptedData = encryptedData;
            // Records the OID that DecryptBioData accepts as an alternative to the name aes.
            fullBioData.SymEncrAlgName = "2.16.840.1.101.3.4.1.42";
            // Lengths are stored in bits: 256 for the key and 16 * 8 = 128 for the IV;
            // DecryptBioData shifts them right by 3 to get byte counts back.
            fullBioData.SymEncrKeyLength = symmAlgoCrypto.KeySize;
            fullBioData.SymEncrIVLength = (symmAlgoCrypto.IV.Length * 8);
            // Mode and padding are stored as enum names, CBC and PKCS7, which DecryptBioData
            // compares case-insensitively against cbc and pkcs7.
            fullBioData.SymEncrBlockMode = symmAlgoCrypto.Mode.ToString();
            fullBioData.SymEncrPadding = symmAlgoCrypto.Padding.ToString();

            #endregion

            #region Encrypt session key with public key of certificates

            // One entry per certificate, in the order of the input array, each carrying its own
            // wrapped copy of the same session key.
            List<BioData.AsymEncryptionInfo> lstEncryptionAlgos = new List<BioData.AsymEncryptionInfo>();

            // now encrypt the session key with the public keys of each certificate
            for (int nIdx = 0; nIdx < encryptionCertificates.Length; nIdx++)
            {
                BioData.AsymEncryptionInfo newEncrInfo = new BioData.AsymEncryptionInfo();
                newEncrInfo.EncryptionCertificate = encryptionCertificates[nIdx];

                // A separate provider holding only the public parameters does the encryption, and
                // the finally block disposes it whether or not encryption succeeds.
                RSACryptoServiceProvider encryptionRsa = new RSACryptoServiceProvider();
                encryptionRsa.ImportParameters(
                    ((RSACryptoServiceProvider) encryptionCertificates[nIdx].PublicKey.Key).ExportParameters(false));
                try
                {
                    // The wrapped value is key followed by IV: 32 + 16 = 48 bytes, the layout
                    // DecryptBioData splits apart using the stored bit lengths.
                    byte[] sessionKey = new byte[symmAlgoCrypto.Key.Length + symmAlgoCrypto.IV.Length];
                    Buffer.BlockCopy(symmAlgoCrypto.Key, 0, sessionKey, 0, symmAlgoCrypto.Key.Length);
                    Buffer.BlockCopy(symmAlgoCrypto.IV, 0, sessionKey, symmAlgoCrypto.Key.Length,
                                     symmAlgoCrypto.IV.Length);

                    // Passing false selects PKCS#1 v1.5 padding rather than OAEP, which is why the
                    // entry is labelled pkcs1.
                    byte[] encrSessionKey = encryptionRsa.Encrypt(sessionKey, false);
                    newEncrInfo.AsymPaddingMode = "pkcs1";
                    newEncrInfo.EncryptedSessionKey = encrSessionKey;
                }
                finally
                {
                    if (encryptionRsa != null)
                        (encryptionRsa).Dispose();
                }

                lstEncryptionAlgos.Add(newEncrInfo);
            }
            fullBioData.AsymEncryptionInformation = lstEncryptionAlgos;

            #endregion

            return fullBioData;
        }

        /// <summary>
        /// Reverses EncryptBioData using a private key from the personal store of the given
        /// location. Returns the parsed container or throws an ArgumentException carrying a log of
        /// every attempt.
        /// </summary>
        public Signature.SignatureDataContainer DecryptBioData(BioData encryptedBioData,
                                                                StoreLocation certStoreLocation)
        {
            // check parameters
            if (encryptedBioData == null || encryptedBioData.EncryptedData == null || encryptedBioData.EncryptedData.Length <= 0)
            {
                throw new ArgumentNullException("encryptedBioData");
            }
            // Without at least one wrapped session key there is nothing a private key could
            // unwrap.
            if (encryptedBioData.AsymEncryptionInformation == null || encryptedBioData.AsymEncryptionInformation.Count <= 0)
            {
                throw new ArgumentException("The biometric data does not contain asymetric " +
                                            "encryption information which is needed for the decryption.");
            }

            byte[] symmEncrKeyAndIv = null;

            bool bDecryptionSuccess = false;
            // Collects a line per step and per failure; its text becomes part of the exception if
            // no entry can be decrypted.
            StringBuilder sb = new StringBuilder();

            // My is the personal store of the chosen location; OpenExistingOnly makes Open throw
            // instead of creating the store when it is absent.
            X509Store store = new X509Store("My", certStoreLocation);
            store.Open(OpenFlags.OpenExistingOnly);

            // iterate through all assymetric encryptions
            for (int i = 0; i < encryptedBioData.AsymEncryptionInformation.Count; i++)
            {
                BioData.AsymEncryptionInfo currentAsymInfo = encryptedBioData.AsymEncryptionInformation[i];
                // An entry without a certificate cannot be looked up, so it is logged and skipped.
                if (currentAsymInfo.EncryptionCertificate == null)
                {
                    sb.AppendLine("Certificate is null at: " + i);
                    continue;
                }
                // A missing key or an unexpected padding label is only logged here, and processing
                // of the entry continues.
                if (currentAsymInfo.EncryptedSessionKey == null || currentAsymInfo.EncryptedSessionKey.Length <= 0)
                {
                    sb.AppendLine("Encrypted session key is null or empty at: " + i);
                }
                if (string.IsNullOrEmpty(currentAsymInfo.AsymPaddingMode) ||
                    currentAsymInfo.AsymPaddingMode.ToLower() != "pkcs1")
                {
                    sb.AppendLine("Unsupported padding scheme: " + currentAsymInfo.AsymPaddingMode);
                }

                sb.AppendLine("Looking for cert at index " + i + " using the thumbprint of " + currentAsymInfo.EncryptionCertificate.Subject);
                // Matching is by thumbprint only, and passing false returns certificates whether
                // or not they pass validity checks.
                X509Certificate2Collection certificates = store.Certificates.Find(X509FindType.FindByThumbprint,
                                                                                   currentAsymInfo.EncryptionCertificate.Thumbprint,
                                                                                   false);

                bool bPrivKeyFound = false;
                X509Certificate2 certWithPrivKey = null;
                // Keeps the last match that has a private key, so with duplicates in the store the
                // later one wins.
                for (int j = 0; j < certificates.Count; j++)
                {
                    if (certificates[j].HasPrivateKey)
                    {
                        bPrivKeyFound = true;
                        certWithPrivKey = certificates[j];
                    }
                }

                if (!bPrivKeyFound)
                {
                    sb.AppendLine("Found no certificate with a private key for: " +
                                    currentAsymInfo.EncryptionCertificate.Subject);
                    continue;
                }

                // load the private key corresponding with the encryption cert
                using (var rsaDecr = (RSACryptoServiceProvider)certWithPrivKey.PrivateKey)
                {
                    sb.AppendLine("Try to decrypt with cert using the private key. Current windows user is: " +
                                  WindowsIdentity.GetCurrent().Name);
                    try
                    {
                        // False again selects PKCS#1 v1.5, matching the encryption side. Break
                        // ends the outer loop at the first entry whose key unwraps, so later
                        // entries are not tried.
                        symmEncrKeyAndIv = rsaDecr.Decrypt(currentAsymInfo.EncryptedSessionKey, false);
                        bDecryptionSuccess = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        // A failed unwrap is logged and the next entry is tried.
                        sb.AppendLine("Couldnt decrypt session key with cert: " + ex.Message);
                    }
                }
            }
            store.Close();

            // Reaching here without success means every entry was skipped or failed; the collected
            // log is appended to the message.
            if (!bDecryptionSuccess)
            {
                throw new ArgumentException("Couldnt decrypt any AES session key that is encrypted with any public key " +
                                             "in all added certificate containers using a non-expired certificate " +
                                             "with a RSA private key that is contained within the container. Debug info: " +
                                             Environment.NewLine + sb);
            }

            // The algorithm may be given as the name aes or as the OID that EncryptBioData writes;
            // both lead to Rijndael below.
            if (string.IsNullOrEmpty(encryptedBioData.SymEncrAlgName) ||
                (encryptedBioData.SymEncrAlgName.ToLower() != "aes" &&
                 encryptedBioData.SymEncrAlgName != "2.16.840.1.101.3.4.1.42"))
            {
                throw new ArgumentException("Currently unsupported symetric encryption algorithm: " +
                                            encryptedBioData.SymEncrAlgName);
            }

            if (string.IsNullOrEmpty(encryptedBioData.SymEncrBlockMode) ||
                encryptedBioData.SymEncrBlockMode.ToLower() != "cbc")
            {
                throw new ArgumentException("Currently unsupported symetric encryption algorithm block mode: " +
                                            encryptedBioData.SymEncrBlockMode);
            }

            if (string.IsNullOrEmpty(encryptedBioData.SymEncrPadding) ||
                encryptedBioData.SymEncrPadding.ToLower() != "pkcs7")
            {
                throw new ArgumentException("Currently unsupported symetric encryption padding scheme: " +
                                            encryptedBioData.SymEncrPadding);
            }

            // Bit lengths must be positive because they become byte array sizes below.
            if (encryptedBioData.SymEncrKeyLength <= 0)
            {
                throw new ArgumentException("Invalid symetric encryption key length - length must be > 0: " +
                                            encryptedBioData.SymEncrKeyLength);
            }

            if (encryptedBioData.SymEncrIVLength <= 0)
            {
                throw new ArgumentException("Invalid symetric encryption IV length - length must be > 0: " +
                                            encryptedBioData.SymEncrIVLength);
            }

            // extract key and iv
            byte[] cryptKey = new byte[encryptedBioData.SymEncrKeyLength >> 3];
            byte[] cryptIv = new byte[encryptedBioData.SymEncrIVLength >> 3];
            // Worked example: 256 >> 3 = 32 key bytes and 128 >> 3 = 16 IV bytes, copied from
            // offsets 0 and 32 of the 48 unwrapped bytes. A length that isn't a multiple of 8
            // loses its remainder bits.
            Buffer.BlockCopy(symmEncrKeyAndIv, 0, cryptKey, 0, cryptKey.Length);
            Buffer.BlockCopy(symmEncrKeyAndIv, cryptKey.Length, cryptIv, 0, cryptIv.Length);

            SymmetricAlgorithm symmAlgoForDecr = SymmetricAlgorithm.Create("Rijndael");
            // KeySize is set before Key because setting KeySize discards the current key; the key
            // array assigned next must then fit that size.
            symmAlgoForDecr.KeySize = encryptedBioData.SymEncrKeyLength;
            symmAlgoForDecr.Mode = CipherMode.CBC;
            symmAlgoForDecr.Padding = PaddingMode.PKCS7;
            symmAlgoForDecr.Key = cryptKey;
            symmAlgoForDecr.IV = cryptIv;
            ICryptoTransform decryptor = symmAlgoForDecr.CreateDecryptor();

            // Decryption also strips the PKCS7 padding, so the result has the original canonical
            // length; a wrong key may surface here as a padding error.
            byte[] decryptedBioData = decryptor.TransformFinalBlock(encryptedBioData.EncryptedData, 0,
                                                                     encryptedBioData.EncryptedData.Length);

            XmlDocument xmlDecryptedBioData = new XmlDocument();
            // With no resolver, loading doesn't fetch external DTDs or entities referenced by the
            // decrypted XML.
            xmlDecryptedBioData.XmlResolver = null;
            xmlDecryptedBioData.Load(new System.IO.MemoryStream(decryptedBioData));

            // The document is turned back into a string because the container is built through
            // FromXmlString.
            Signature.SignatureDataContainer sigDataContainer =
                Signature.SignatureDataContainer.FromXmlString(xmlDecryptedBioData.OuterXml);

            return sigDataContainer;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Serializes the signature data container to XML and returns its canonical (C14N) form as UTF-8 bytes.
        /// </summary>
        /// <param name="sigDataContainer">the signature data container to convert</param>
        /// <returns>the canonicalized XML bytes</returns>
        private byte[] ConvertSignatureDataContainerToXmlStreamInUTF8(Signature.SignatureDataContainer sigDataContainer)
        {
            // The container is first written without indentation and parsed again with
            // PreserveWhitespace off, so formatting whitespace does not reach the hash input.
            XmlDocument containerXml = sigDataContainer.ToXmlDocument();
            MemoryStream xmlStream = new MemoryStream();
            XmlTextWriter xmlWriter = new XmlTextWriter(xmlStream, Encoding.UTF8);
            xmlWriter.Formatting = Formatting.None;
            containerXml.WriteTo(xmlWriter);
            xmlWriter.Flush();

            XmlDocument reloadedXml = new XmlDocument();
            reloadedXml.PreserveWhitespace = false;
            xmlStream.Position = 0L;
            reloadedXml.Load(xmlStream);

            // Inclusive C14N without comments (false) gives a byte form that depends only on the
            // XML content, so hashing at encryption and at verification agrees.
            System.Security.Cryptography.Xml.XmlDsigC14NTransform c14nTransform =
                new System.Security.Cryptography.Xml.XmlDsigC14NTransform(false);
            c14nTransform.LoadInput(reloadedXml);
            MemoryStream canonicalStream = (MemoryStream)c14nTransform.GetOutput();
            byte[] canonicalBytes = canonicalStream.ToArray();

            // Closing the writer also closes xmlStream; the result was already copied out by
            // ToArray.
            xmlWriter.Close();
            canonicalStream.Close();
            return canonicalBytes;
        }

        /// <summary>
        /// This method can be used to verify the integrity of a biometric data container with the 
        /// hash value information stored in the encrypted bio data container.
        /// </summary>
        /// <param name="sdc">the signature data container to check</param>
        /// <param name="encBioData">bio data info container with the hahs value to check integrity with</param>
        /// <returns>flag indicating integrity (true) or no integrity (false)</returns>
        public bool VerifySignatureDataContainerIntegrity(Signature.SignatureDataContainer sdc, BioData encBioData)
        {
            if (sdc == null)
            {
                throw new ArgumentNullException("sdc");
            }
            if (encBioData == null)
            {
                throw new ArgumentNullException("encBioData");
            }

            // Both the stored hash and its OID are required, since the OID decides which algorithm
            // recomputes the hash.
            if (encBioData.BioDataHash == null || encBioData.BioDataHash.Length <= 0 ||
                string.IsNullOrEmpty(encBioData.HashAlgOid))
            {
                throw new ArgumentException("Invalid integrity check information. " +
                                            "The hash value as well as the hash algorithm must not be null.");
            }

            // Uses the same canonical serialization as EncryptBioData, so an unchanged container
            // yields identical bytes and therefore an identical hash.
            byte[] rsSignedBioData = ConvertSignatureDataContainerToXmlStreamInUTF8(sdc);

            // Filled by one of the branches below, which match the OID exactly and ordinally
            // against the four strings EncryptBioData writes; any other OID throws.
            byte[] computedHashValue;

            // decide which hash algorithm to compute based on the OID
            if (encBioData.HashAlgOid.Equals("1.2.840.113549.2.5", StringComparison.Ordinal))
            {
                computedHashValue = MD5.Create().ComputeHash(rsSignedBioData);
            }
            else if (encBioData.HashAlgOid.Equals("1.3.14.3.2.26", StringComparison.Ordinal))
            {
                computedHashValue = SHA1.Create().ComputeHash(rsSignedBioData);
            }
            else if (encBioData.HashAlgOid.Equals("2.16.840.1.101.3.4.2.1", StringComparison.Ordinal))
            {
                computedHashValue = SHA256.Create().ComputeHash(rsSignedBioData);
            }
            else if (encBioData.HashAlgOid.Equals("2.16.840.1.101.3.4.2.3", StringComparison.Ordinal))
            {
                computedHashValue = SHA512.Create().ComputeHash(rsSignedBioData);
            }
            else
            {
                throw new ArgumentException("Unsupported hash algorithm for bio data " +
                                            encBioData.HashAlgOid + " (only SHA256 and SHA512 allowed).");
            }

            // True only when lengths match and every byte is equal; a hash from another algorithm
            // fails on length alone, e.g. 32 SHA-256 bytes against 64 SHA-512 bytes.
            bool bIsValid = VerifyHash(computedHashValue, encBioData.BioDataHash);

            return bIsValid;
        }

        /// <summary>
        /// Compares byte by byte and returns at the first difference; null on either side counts as
        /// a mismatch.
        /// </summary>
        private bool VerifyHash(byte[] a, byte[] b)
        {
            if ((a == null) || (b == null)) return false;
            if (a.Length != b.Length) return false;

            for (int i = 0; i < a.Length; ++i)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }

        #endregion
    }
}
