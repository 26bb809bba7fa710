/*
 * Encrypts the canonical XML of a SignatureDataContainer with a fresh 256-bit Rijndael key in
 * CBC/PKCS7 mode and stores a hash of the same plaintext. It then wraps that key and IV once per
 * RSA certificate with PKCS#1 v1.5, so any one matching private key can recover them. For
 * decryption, DecryptBioDataEx checks the BioData fields, asks a SessionKeyProvider delegate for
 * the unwrapped key-plus-IV bytes, splits them by the recorded bit lengths and parses the
 * plaintext back into a container. The two public DecryptBioData overloads differ only in where
 * that delegate finds the private key: a certificate passed in, or the personal store at a given
 * location. GetSignatureData is shared by encryption and VerifySignatureDataContainerIntegrity, so
 * the hash is always checked over the same canonical bytes that were hashed and encrypted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Security.Principal;
using System.Text;
using System.Xml;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Signing.SignedResponse.BiometricServer
{
    /// <summary>
    /// Holds no fields, so each method works only on its arguments and the public methods can be
    /// called in any order.
    /// </summary>
    public static class BioDataEncryptor
    {
        /// <summary>
        /// Method for encrypting the bio data provided inside the SignatureDataContainer.
        /// Returns BioData object containing hash, encrypted data and encryption information.
        /// 
        /// Encyrption process:
        /// 1) Hash signature data (for later data integrity checks)
        /// 2) Symmetrically encrypt data, create encryption key and initialization vector (iv)
        /// 3) Create an encrypted session key from an asymmetric encrytpion key and the symmetric initialization vector 
        /// </summary>
        public static BiometricServerResponse.BioData EncryptBioData(SignatureDataContainer sigDataContainer, X509Certificate2[] encryptionCertificates, XmlDSig.Digests bioDataHashAlgorithm)
        {
            if (sigDataContainer == null)
                throw new ArgumentNullException("sigDataContainer");
            // An empty array is rejected the same way as null, because at least one wrapped
            // session key must be produced.
            if (encryptionCertificates == null || encryptionCertificates.Length == 0)
                throw new ArgumentNullException("encryptionCertificates");
            X509KeyUsageExtension keyUsage = null;
            for (int i = 0; i < encryptionCertificates.Length; i++)
            {
                var encryptionCertificate = encryptionCertificates[i];
                // Every entry is checked before any hashing or encryption starts, so a bad
                // certificate anywhere in the array stops the call with nothing produced.
                if (encryptionCertificate == null)
                    throw new ArgumentException("Certificate " + i.ToString() + "is null.");
                // does the encryption certificate provide an RSA key?
                if (encryptionCertificate.GetKeyAlgorithm() != "1.2.840.113549.1.1.1") // RSA EncryptionAlgorithm
                    throw new ArgumentException("Certificate " + encryptionCertificate.Subject + " does not provide an RSA encryption key.");
                // The first key-usage extension found ends the search; when the certificate has
                // extensions but none of that type, the last failed cast leaves keyUsage null.
                foreach (var ext in encryptionCertificate.Extensions)
                {
                    keyUsage = ext as X509KeyUsageExtension;
                    if (keyUsage != null)
                        break;
                }
                // When no key-usage extension is found, the encipherment check is skipped rather
                // than failing; only a present extension without DataEncipherment causes an error.
                if (keyUsage == null)
                    continue;
                // The mask ignores every other usage bit, so a certificate with DataEncipherment
                // plus, for example, KeyEncipherment passes.
                if ((keyUsage.KeyUsages & X509KeyUsageFlags.DataEncipherment) != X509KeyUsageFlags.DataEncipherment)
                    throw new ArgumentException("Certificate " + encryptionCertificate.Subject + " does not provide an encipherment key usage flag.");
            }

            BiometricServerResponse.BioData bioData = new BiometricServerResponse.BioData();

            //Hash Sig Data
            byte[] sigDataBytes = GetSignatureData(sigDataContainer);
            // The digest is taken over the canonical plaintext, not the ciphertext, and its OID is
            // stored beside it so verification can pick the same algorithm; only SHA-1, SHA-256
            // and SHA-512 are produced here, though verification also accepts an MD5 OID.
            switch (bioDataHashAlgorithm)
            {
                case XmlDSig.Digests.Sha1:
                {
                    bioData.BioDataHash = System.Security.Cryptography.SHA1.Create().ComputeHash(sigDataBytes);
                    bioData.HashAlgOid = "1.3.14.3.2.26"; // SHA1 Algorithm Id
                        break;
                }

                case XmlDSig.Digests.Sha256:
                {
                    bioData.BioDataHash = System.Security.Cryptography.SHA256.Create().ComputeHash(sigDataBytes);
                    bioData.HashAlgOid = "2.16.840.1.101.3.4.2.1"; // SHA256 Algorithm Id
                        break;
                }

                case XmlDSig.Digests.Sha512:
                {
                    bioData.BioDataHash = System.Security.Cryptography.SHA512.Create().ComputeHash(sigDataBytes);
                    bioData.HashAlgOid = "2.16.840.1.101.3.4.2.3"; // SHA512 Algorithm Id
                        break;
                }

                // Any other enum value fails before encryption starts, so no half-filled BioData
                // is returned.
                default:
                    throw new ArgumentException("Bio data hash algorithm " + bioDataHashAlgorithm.ToString() +" is not supported.");
            }

            //Encrypt SignatureData
            Rijndael symmEncrAlgorithm = Rijndael.Create();                       //Sets properties with default values
            // Setting KeySize clears any key, so a new random 256-bit key is generated when Key is
            // first read; the IV is likewise generated on first read, giving each call its own
            // session key.
            symmEncrAlgorithm.KeySize = 256;                            //Key size 256-bit
            symmEncrAlgorithm.Mode = CipherMode.CBC;                    //Cipher block mode CBC
            symmEncrAlgorithm.Padding = PaddingMode.PKCS7;              //Padding mode PKCS7
            // The encryptor uses the same Key and IV that are copied into every wrapped session
            // key below; with PKCS7 the output is rounded up to the next whole 16-byte block, so
            // 100 bytes become 112 and 112 bytes become 128.
            byte[] encryptedData = symmEncrAlgorithm.CreateEncryptor().TransformFinalBlock(sigDataBytes, 0, sigDataBytes.Length);
            bioData.EncryptedData = encryptedData;
            bioData.SymEncrAlgName = "Rijndael";
            // These lengths are in bits; DecryptBioDataEx divides them by 8 to know how many
            // leading bytes of the unwrapped session key are the key and how many follow as the
            // IV.
            bioData.SymEncrKeyLength = symmEncrAlgorithm.KeySize; // bit
            // With Rijndael's default 128-bit block the IV is 16 bytes, so this records 128.
            bioData.SymEncrIVLength = symmEncrAlgorithm.IV.Length * 8; // bit
            // Mode and padding are stored as enum names, "CBC" and "PKCS7", which DecryptBioDataEx
            // compares case-insensitively against "cbc" and "pkcs7".
            bioData.SymEncrBlockMode = symmEncrAlgorithm.Mode.ToString();
            bioData.SymEncrPadding = symmEncrAlgorithm.Padding.ToString();

            // create an encrypted session key for each given encryption certificate 
            List<BiometricServerResponse.BioData.AsymEncryptionInfo> asymEncryptionInformation = new List<BiometricServerResponse.BioData.AsymEncryptionInfo>();
            // One entry per certificate, in array order, each holding the same key and IV wrapped
            // under a different public key.
            for (int i = 0; i < encryptionCertificates.Length; i++)
            {
                BiometricServerResponse.BioData.AsymEncryptionInfo asymEncryptionInfo = new BiometricServerResponse.BioData.AsymEncryptionInfo();
                // The certificate is kept with its entry because both decryption paths choose an
                // entry by this certificate's thumbprint.
                asymEncryptionInfo.EncryptionCertificate = encryptionCertificates[i];

                //Combine symmetric key and symmetric IV as one value to be encrypted with the asymetric encryption key
                RSA rsaEncrKey = encryptionCertificates[i].GetRSAPublicKey();
                try
                {
                    //Encrypt symmetric key and symmetric IV with the asymetric key to get the encryptedSessionKey
                    byte[] encryptionParams = new byte[symmEncrAlgorithm.Key.Length + symmEncrAlgorithm.IV.Length];
                    // Key first, then IV: with a 32-byte key and 16-byte IV, bytes 0–31 are the
                    // key and 32–47 the IV, 48 bytes in all, well below the 245-byte PKCS#1 v1.5
                    // limit of a 2048-bit RSA key.
                    Buffer.BlockCopy(symmEncrAlgorithm.Key, 0, encryptionParams, 0, symmEncrAlgorithm.Key.Length);
                    Buffer.BlockCopy(symmEncrAlgorithm.IV, 0, encryptionParams, symmEncrAlgorithm.Key.Length, symmEncrAlgorithm.IV.Length);
                    byte[] encryptedSessionKey = rsaEncrKey.Encrypt(encryptionParams, RSAEncryptionPadding.Pkcs1);
                    // The decryptors compare this string case-insensitively with "pkcs1", but a
                    // mismatch there is only logged.
                    asymEncryptionInfo.AsymPaddingMode = "PKCS1";  //can't get padding mode out of certificate (only for future RSA-PSS)
                    asymEncryptionInfo.EncryptedSessionKey = encryptedSessionKey;
                }
                finally
                {
                    // The RSA object is disposed for each certificate whether or not Encrypt
                    // throws; an exception still propagates and ends the whole call.
                    if (rsaEncrKey != null)
                        rsaEncrKey.Dispose();
                }
                asymEncryptionInformation.Add(asymEncryptionInfo);
            }

            bioData.AsymEncryptionInformation = asymEncryptionInformation;

            return bioData;
        }

        /// <summary>
        /// Checks the envelope before invoking the provider, so the delegates in DecryptBioData can
        /// rely on a non-null BioData with at least one AsymEncryptionInfo. The returned bytes must
        /// be at least key length plus IV length, or Buffer.BlockCopy throws ArgumentException.
        /// </summary>
        private static SignatureDataContainer DecryptBioDataEx(BiometricServerResponse.BioData bioData, SessionKeyProvider decryptionKeyRetriever)
        {
            // A null bioData lands here and yields ArgumentException, not ArgumentNullException.
            if (bioData == null || bioData.EncryptedData == null || bioData.EncryptedData.Length == 0)
                throw new System.ArgumentException("bioData.EncryptedData is Null, DecryptBioData failed.");
            if (bioData.AsymEncryptionInformation == null || bioData.AsymEncryptionInformation.Count <= 0)
                throw new System.ArgumentException("bioData.AsymEncryptionInformation is Null, DecryptBioData failed.");

            // Obtain decryption key (asymmetric key):
            byte[] decKey = decryptionKeyRetriever();

            //Decrypt bioData.EncryptedData with encryption SymmetricEncryption information
            if (string.IsNullOrEmpty(bioData.SymEncrAlgName) || bioData.SymEncrAlgName.ToLower() != "rijndael")
                throw new System.ArgumentException("SymmetricEncryption.EncryptionAlgorithm is " + bioData.SymEncrAlgName);
            // The stored descriptors only gate the call; the decryptor below is always set to CBC
            // and PKCS7, and only the key and IV lengths are taken from the data.
            if (string.IsNullOrEmpty(bioData.SymEncrBlockMode) || bioData.SymEncrBlockMode.ToLower() != "cbc")
                throw new System.ArgumentException("SymmetricEncryption.EncryptionBitMode is " + bioData.SymEncrBlockMode);
            if (string.IsNullOrEmpty(bioData.SymEncrPadding) || bioData.SymEncrPadding.ToLower() != "pkcs7")
                throw new System.ArgumentException("SymmetricEncryption.PaddingMode is " + bioData.SymEncrPadding);
            if (bioData.SymEncrKeyLength <= 0)
                throw new System.ArgumentException("SymmetricEncryption.KeyLength is " + bioData.SymEncrKeyLength.ToString());
            if (bioData.SymEncrIVLength <= 0)
                throw new System.ArgumentException("SymmetricEncryption.IVLength is " + bioData.SymEncrIVLength.ToString());
            // Example: SymEncrKeyLength 256 and SymEncrIVLength 128 give a 32-byte key from
            // decKey[0..31] and a 16-byte IV from decKey[32..47]; a length not divisible by 8 is
            // truncated by integer division.
            byte[] symmetricKey = new byte[(int)bioData.SymEncrKeyLength / 8];
            byte[] symmetricIV = new byte[(int)bioData.SymEncrIVLength / 8];
            Buffer.BlockCopy(decKey, 0, symmetricKey, 0, symmetricKey.Length);
            Buffer.BlockCopy(decKey, symmetricKey.Length, symmetricIV, 0, symmetricIV.Length);
            Rijndael decryptor = Rijndael.Create();
            // A key size Rijndael does not support throws here, and an IV that is not one block
            // (16 bytes by default) throws when IV is assigned.
            decryptor.KeySize = (int)bioData.SymEncrKeyLength;
            decryptor.Mode = CipherMode.CBC;
            decryptor.Padding = PaddingMode.PKCS7;
            decryptor.Key = symmetricKey;
            decryptor.IV = symmetricIV;
            // A wrong key normally fails here with a padding CryptographicException; a wrong IV
            // alone garbles only the first block, so the XML parse below may fail instead.
            byte[] decryptedSigData = decryptor.CreateDecryptor().TransformFinalBlock(bioData.EncryptedData, 0, bioData.EncryptedData.Length);

            // The plaintext is the canonical XML from GetSignatureData; it is not compared with
            // BioDataHash here, as that check is the separate
            // VerifySignatureDataContainerIntegrity call.
            SignatureDataContainer result = SignatureDataContainer.FromXmlDocument(SafeXmlDocument.FromBytes(decryptedSigData));

            return result;
        }

        /// <summary>
        /// Returns the unwrapped session key: symmetric key bytes followed by IV bytes, in the
        /// order EncryptBioData joined them.
        /// </summary>
        private delegate byte[] SessionKeyProvider();

        /// <summary>
        /// Method for decrypting EncryptedBioData using the given decryption certificate with its private key
        /// </summary>
        public static SignatureDataContainer DecryptBioData(BiometricServerResponse.BioData encryptedBioData, X509Certificate2 cert)
        {
            // Checked before any decryption because only the private key can unwrap a session key;
            // a public-only certificate cannot match any entry.
            if (cert == null || !cert.HasPrivateKey)
                throw new System.ApplicationException("Decryption certificate is null or provides no private key, DecryptBioData failed.");

            // The lambda runs inside DecryptBioDataEx after its envelope checks, so the entry list
            // here is already known to be non-null and non-empty.
            return DecryptBioDataEx(encryptedBioData, () =>
            {
                StringBuilder log = new StringBuilder();
                byte[] decryptionKey = null;
                bool success = false;

                //Decrypt encryptedSessionKey with the decryption certificate's private key
                for (int i = 0; i < encryptedBioData.AsymEncryptionInformation.Count; i++)
                {
                    BiometricServerResponse.BioData.AsymEncryptionInfo asymEncryptionInfo = encryptedBioData.AsymEncryptionInformation[i];
                    if (asymEncryptionInfo.EncryptionCertificate == null)
                        log.AppendLine("AsymmetricEncryption.EncryptionCertificate is Null: " + i.ToString());
                    else
                    {
                        // A missing session key or unexpected padding name is only logged; the
                        // entry is still tried, and a failing Decrypt is caught and logged below.
                        if (asymEncryptionInfo.EncryptedSessionKey == null || asymEncryptionInfo.EncryptedSessionKey.Length == 0)
                            log.AppendLine("AsymmetricEncryption.EncryptedSessionKey is Null: " + i.ToString());
                        if (string.IsNullOrEmpty(asymEncryptionInfo.AsymPaddingMode) || asymEncryptionInfo.AsymPaddingMode.ToLower() != "pkcs1")
                            log.AppendLine("AsymmetricEncryption.EncryptionPaddingMode is " + asymEncryptionInfo.AsymPaddingMode);

                        log.AppendLine("Checking AsymEncryptionInformation[" + i.ToString() + "], Cert: " + asymEncryptionInfo.EncryptionCertificate.Subject);

                        // Entries are matched by thumbprint, trimmed and case-insensitive; the
                        // first entry whose Decrypt succeeds wins and later entries are not
                        // examined.
                        if (!asymEncryptionInfo.EncryptionCertificate.Thumbprint.Trim().Equals(cert.Thumbprint.Trim(), StringComparison.InvariantCultureIgnoreCase))
                            log.AppendLine("Thumbprint does not match the decryption certificate: " + asymEncryptionInfo.EncryptionCertificate.Thumbprint);
                        else
                        {
                            RSA rsaPrivateKey = cert.GetRSAPrivateKey();
                            try
                            {
                                // Records the Windows account the process runs under, which helps
                                // explain a denied private-key access; WindowsIdentity works only
                                // on Windows.
                                log.AppendLine("IIsWPid:" + WindowsIdentity.GetCurrent().Name);
                                try
                                {
                                    // The break leaves the for loop from inside try/finally; the
                                    // finally still disposes the key before the loop exits.
                                    decryptionKey = rsaPrivateKey.Decrypt(asymEncryptionInfo.EncryptedSessionKey, RSAEncryptionPadding.Pkcs1);
                                    success = true;
                                    // leave for-loop
                                    break;
                                }
                                catch (Exception e)
                                {
                                    log.AppendLine("RSACryptProvider.Decrypt failed: " + e.Message);
                                }
                            }
                            finally
                            {
                                if (rsaPrivateKey != null)
                                    rsaPrivateKey.Dispose();
                            }
                        }
                    }
                }
                // When every entry was skipped or failed, the per-entry reasons gathered in the
                // log become the exception message.
                if (!success)
                    throw new ArgumentException("No matching certificate found to decrypt bio data, log: " + Environment.NewLine + (log == null ? null : log.ToString()));
                return decryptionKey;
            });
        }

        /// <summary>
        /// Method for decrypting EncryptedBioData using an encryption certificate located on a particular cert store location
        /// </summary>
        public static SignatureDataContainer DecryptBioData(BiometricServerResponse.BioData encryptedBioData, StoreLocation certStoreLocation)
        {
            // Same selection loop as the certificate overload, but each entry's thumbprint is
            // looked up in the personal (My) store at certStoreLocation, so the private key must
            // be installed there.
            return DecryptBioDataEx(encryptedBioData, () =>
            {
                StringBuilder log = new StringBuilder();
                byte[] decryptionKey = null;
                bool success = false;

                //Decrypt encryptedSessionKey with the encryption certificate's private key
                X509Store certStore = new X509Store(StoreName.My, certStoreLocation);
                // OpenExistingOnly makes Open throw when the store does not exist instead of
                // creating it.
                certStore.Open(OpenFlags.OpenExistingOnly);
                for (int i = 0; i < encryptedBioData.AsymEncryptionInformation.Count; i++)
                {
                    BiometricServerResponse.BioData.AsymEncryptionInfo asymEncryptionInfo = encryptedBioData.AsymEncryptionInformation[i];
                    if (asymEncryptionInfo.EncryptionCertificate == null)
                        log.AppendLine("AsymmetricEncryption.EncryptionCertificate is Null: " + i.ToString());
                    else
                    {
                        if (asymEncryptionInfo.EncryptedSessionKey == null || asymEncryptionInfo.EncryptedSessionKey.Length == 0)
                            log.AppendLine("AsymmetricEncryption.EncryptedSessionKey is Null: " + i.ToString());
                        if (string.IsNullOrEmpty(asymEncryptionInfo.AsymPaddingMode) || asymEncryptionInfo.AsymPaddingMode.ToLower() != "pkcs1")
                            log.AppendLine("AsymmetricEncryption.EncryptionPaddingMode is " + asymEncryptionInfo.AsymPaddingMode);

                        log.AppendLine("Checking AsymEncryptionInformation[" + i.ToString() + "], Cert: " + asymEncryptionInfo.EncryptionCertificate.Subject);

                        // validOnly is false, so expired or untrusted certificates are still
                        // found.
                        X509Certificate2Collection certCollection = certStore.Certificates.Find(X509FindType.FindByThumbprint,
                            asymEncryptionInfo.EncryptionCertificate.Thumbprint, false);
                        bool certFound = false;
                        X509Certificate2 encryptionCert = null;
                        // When several store certificates match, the last one with a private key
                        // is used.
                        for (int i_cert = 0; i_cert < certCollection.Count; i_cert++)
                        {
                            if (certCollection[i_cert].HasPrivateKey)
                            {
                                certFound = true;
                                encryptionCert = certCollection[i_cert];
                            }
                        }
                        if (!certFound)
                            log.AppendLine("No certificate found with PrivateKey, while searching for thumbprint: " + asymEncryptionInfo.EncryptionCertificate.Subject);
                        else
                        {
                            // A private key that is not an RSACryptoServiceProvider makes this
                            // cast throw InvalidCastException, which is outside the inner catch
                            // and leaves the delegate.
                            RSACryptoServiceProvider rsaPrivateKey = (RSACryptoServiceProvider)encryptionCert.PrivateKey;
                            try
                            {
                                log.AppendLine("IIsWPid:" + WindowsIdentity.GetCurrent().Name);
                                try
                                {
                                    // false selects PKCS#1 v1.5 padding rather than OAEP, matching
                                    // EncryptBioData.
                                    decryptionKey = rsaPrivateKey.Decrypt(asymEncryptionInfo.EncryptedSessionKey, false);
                                    success = true;
                                    // leave for-loop
                                    break;
                                }
                                catch (Exception e)
                                {
                                    log.AppendLine("RSACryptProvider.Decrypt failed: " + e.Message);
                                }
                            }
                            finally
                            {
                                if (rsaPrivateKey != null)
                                    rsaPrivateKey.Dispose();
                            }
                        }
                    }
                }
                // Reached both after the break and after a full pass without a match.
                certStore.Close();
                if (!success)
                    throw new ArgumentException("No matching certificate found to decrypt bio data, log: " + Environment.NewLine + (log == null ? null : log.ToString()));
                return decryptionKey;
            });
        }

        /// <summary>
        /// Writes the container as unindented UTF-8, reloads it into a new document and applies
        /// C14N canonicalization without comments, so the same logical XML always yields the same
        /// bytes for hashing and encryption.
        /// </summary>
        private static byte[] GetSignatureData(SignatureDataContainer sigDataContainer)
        {
            XmlDocument signatureDataContainer = sigDataContainer.ToXmlDocument();
            MemoryStream sigDataBytes = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(sigDataBytes, Encoding.UTF8);
            writer.Formatting = Formatting.None;
            signatureDataContainer.WriteTo(writer);
            writer.Flush();

            XmlDocument xmlDocument = SafeXmlDocument.NewInstance();
            sigDataBytes.Position = 0;
            xmlDocument.Load(sigDataBytes);

            byte[] encodedByteArray;
            XmlDsigC14NTransform c14NTransform = new XmlDsigC14NTransform();
            c14NTransform.LoadInput(xmlDocument);
            // GetOutput without a type argument returns a Stream, and this cast expects that
            // stream to be a MemoryStream.
            MemoryStream normalizedXmlDocument = (MemoryStream)c14NTransform.GetOutput();
            encodedByteArray = normalizedXmlDocument.ToArray();

            writer.Close();
            normalizedXmlDocument.Close();

            return encodedByteArray;
        }

        /// <summary>
        /// Recomputes the canonical bytes of sdc, hashes them with the algorithm named by
        /// HashAlgOid and returns true only if every byte equals BioDataHash. A missing hash,
        /// missing OID or unknown OID throws instead of returning false.
        /// </summary>
        public static bool VerifySignatureDataContainerIntegrity(SignatureDataContainer sdc, BiometricServerResponse.BioData encBioData)
        {
            if (sdc == null)
                throw new ArgumentNullException("sdc");
            if (encBioData == null)
                throw new ArgumentNullException("encBioData");

            if (encBioData.BioDataHash == null || encBioData.BioDataHash.Length == 0 || string.IsNullOrEmpty(encBioData.HashAlgOid))
                throw new ArgumentException("encBioData does not contain valid hash and hash algorithm.");

            byte[] sigDataBytes = GetSignatureData(sdc);
            byte[] computedHash;

            // OIDs are compared as exact ordinal strings, so any other text form of the same
            // identifier ends in the unsupported branch.
            if (encBioData.HashAlgOid.Equals("1.2.840.113549.2.5", StringComparison.Ordinal))
            {
                // MD5 Algorithm Id
                // shouldnt be used due to MD5 is not collision safe
                computedHash = System.Security.Cryptography.MD5.Create().ComputeHash(sigDataBytes);
            }
            else if (encBioData.HashAlgOid.Equals("1.3.14.3.2.26", StringComparison.Ordinal))
            {
                // SHA1 Algorithm Id
                computedHash = System.Security.Cryptography.SHA1.Create().ComputeHash(sigDataBytes);
            }
            else if (encBioData.HashAlgOid.Equals("2.16.840.1.101.3.4.2.1", StringComparison.Ordinal))
            {
                // SHA256 Algorithm Id
                computedHash = System.Security.Cryptography.SHA256.Create().ComputeHash(sigDataBytes);
            }
            else if (encBioData.HashAlgOid.Equals("2.16.840.1.101.3.4.2.3", StringComparison.Ordinal))
            {
                // SHA512 Algorithm Id
                computedHash = System.Security.Cryptography.SHA512.Create().ComputeHash(sigDataBytes);
            }
            else
            {
                throw new ArgumentException("The hash algorithm " + encBioData.HashAlgOid + " is not supported.");
            }

            return CompareHashes(computedHash, encBioData.BioDataHash);
        }

        /// <summary>
        /// Returns false for a null array or differing lengths, otherwise stops at the first
        /// unequal byte; a 32-byte SHA-256 value against a 20-byte SHA-1 value fails at the length
        /// check.
        /// </summary>
        private static bool CompareHashes(in byte[] fst, in byte[] snd)
        {
            if (fst == null || snd == null) return false;
            if (fst.Length != snd.Length) return false;

            for (int i = 0; i < fst.Length; ++i)
            {
                if (fst[i] != snd[i]) return false;
            }

            return true;
        }
    }
}
