/*
 * Encrypts a SignatureDataContainer for several RSA recipients and decrypts it again, with a hash
 * of the plaintext for later integrity checks. EncryptBioData canonicalizes the container's XML,
 * hashes it, encrypts it with a fresh AES-256-CBC key and IV, and RSA-encrypts the concatenated
 * key and IV once per recipient certificate. Both public DecryptBioData overloads only supply a
 * SessionKeyProvider, from a given certificate or from the personal certificate store, and hand it
 * to the private DecryptBioData, which checks the descriptors, splits key and IV and rebuilds the
 * container. VerifySignatureDataContainerIntegrity repeats the same canonicalization so its hash
 * can match the stored one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Signing.SignedResponse.BiometricServer;
using static quateza.Sdk.Signing.XmlDSig;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Biometric.BiometricServer
{
	/// <summary>
	///   Class to encrypt and hash BioData to be used by external clients
	/// </summary>
	public static class BioDataEncryptor
    {
        /// <summary>
        /// Returns the symmetric key immediately followed by the IV, as they were RSA-encrypted by
        /// EncryptBioData; the private DecryptBioData splits this array using the lengths recorded
        /// in the BioData.
        /// </summary>
        private delegate byte[] SessionKeyProvider();

	    /// <summary>
	    /// 	Encrypts SignatureDataContainer to be included in the "BioData"-part of the XmlSignedResponse
	    /// </summary>
	    /// <param name="sigDataContainer"> SignatureDataContainer, must not be null </param>
	    /// <param name="encryptionCertificates">
	    ///     Certificate, must not be null and must contain a public key and that one must
	    ///     be of type RSA
	    /// </param>
	    /// <param name="bioDataHashAlgorithm"> Digest (sha1, sha256, sha512) </param>
	    /// <returns>BioData holding the encrypted session keys, the encrypted SignatureData and the hash</returns>
	    public static BiometricServerResponse.BioData EncryptBioData(SignatureDataContainer sigDataContainer, X509Certificate2[] encryptionCertificates, Digests bioDataHashAlgorithm)
	    {
			#region "Check Parameters"
	        // Each argument check runs before any hashing or encryption, so invalid input never
	        // yields a partially filled BioData.
	        if (sigDataContainer == null)
	            throw new ArgumentNullException("sigDataContainer");

	        if (encryptionCertificates == null || encryptionCertificates.Length == 0)
	            throw new ArgumentNullException("encryptionCertificates");

		    // Declared outside the loops and reused; only its value inside the extension scan
		    // matters.
		    X509KeyUsageExtension keyUsage = null;
	        for (var i = 0; i < encryptionCertificates.Length; i++)
	        {
		        var cert = encryptionCertificates[i];
                if (cert == null)
                    throw new ArgumentException($"Invalid certificate at position {i}.");

                // The OID is the standard rsaEncryption algorithm identifier, so only certificates
                // whose public key is RSA get past this check.
                if (cert.GetKeyAlgorithm() != "1.2.840.113549.1.1.1")
                    throw new ArgumentException($"Encryption certificate '{cert.Subject}' is not an RSA certificate");

                // The first key-usage extension found decides: with DataEncipherment the scan
                // stops, without it the call throws. A certificate with no key-usage extension
                // passes.
                foreach (var ext in cert.Extensions)
                {
                    keyUsage = ext as X509KeyUsageExtension;

                    if (keyUsage == null)
                        continue;

                    if ((keyUsage.KeyUsages & X509KeyUsageFlags.DataEncipherment) == X509KeyUsageFlags.DataEncipherment)
                        break;

                    throw new ArgumentException($"Encryption certificate '{cert.Subject}' does not allow for encipherment (D key usage could not be found)");
                }
            }
		    #endregion

		    // (1) Create BioData element
			var result = new BiometricServerResponse.BioData();

            // (2) Get SignatureData raw XML
            var rawSignatureData = GetCanonicalizedByteRepresentation(sigDataContainer);

			// (3) Hash
		    switch (bioDataHashAlgorithm)
		    {
				// Each case stores the digest together with its standard OID, which is what
				// VerifySignatureDataContainerIntegrity later reads to pick the algorithm again.
				case Digests.Sha1:
					result.BioDataHash = SHA1.Create().ComputeHash(rawSignatureData);
				    result.HashAlgOid = "1.3.14.3.2.26";
					break;

				case Digests.Sha256:
					result.BioDataHash = SHA256.Create().ComputeHash(rawSignatureData);
				    result.HashAlgOid = "2.16.840.1.101.3.4.2.1";
					break;

				case Digests.Sha512:
					result.BioDataHash = SHA512.Create().ComputeHash(rawSignatureData);
				    result.HashAlgOid = "2.16.840.1.101.3.4.2.3";
					break;

				// Only SHA-1, SHA-256 and SHA-512 are produced, even though verification also
				// accepts an MD5 OID.
				default:
					throw new ArgumentException($"Unsupported BioData hash algorithm: {bioDataHashAlgorithm}. The SignatureData cannot be verified nor decrypted in compliance with BioServer URL interface.");
			}

            // (4) Encrypt: AES 256 CBC PKCS7
            var rjnd = Rijndael.Create();
            // Setting KeySize discards any existing key, so the Key read below is a fresh random
            // 256-bit key; the IV is generated on first access.
            rjnd.KeySize = 256;
            rjnd.Mode = CipherMode.CBC;
            rjnd.Padding = PaddingMode.PKCS7;
		    // The encryptor and the recipient loop below read the same Key and IV from this one
		    // instance, so the instance must not be re-keyed between them or recipients could not
		    // decrypt.
		    var encryptedSigDataContainer = rjnd.CreateEncryptor().TransformFinalBlock(rawSignatureData, 0, rawSignatureData.Length);
            result.EncryptedData = encryptedSigDataContainer;
            result.SymEncrAlgName = "AES";
            result.SymEncrKeyLength = rjnd.KeySize; // number of bits
            // With the default 128-bit block size the IV is 16 bytes, so 128 is recorded here.
            result.SymEncrIVLength = rjnd.IV.Length*8; // number of bytes => bits
            result.SymEncrBlockMode = rjnd.Mode.ToString();
            result.SymEncrPadding = rjnd.Padding.ToString();

            // Collects one entry per certificate, in the same order as encryptionCertificates.
            var testX = new List<BiometricServerResponse.BioData.AsymEncryptionInfo>();
            
            // (5) All recipients get a copy of session symmetric key
            for (var i = 0; i < encryptionCertificates.Length; i++)
            {
                var encryptionInfo = new BiometricServerResponse.BioData.AsymEncryptionInfo();
                encryptionInfo.EncryptionCertificate = encryptionCertificates[i]; // the enc cert
                using (var rsa = encryptionCertificates[i].GetRSAPublicKey())
                {
                    // With a 32-byte key and a 16-byte IV the buffer is 48 bytes: key at offsets 0
                    // to 31, IV at 32 to 47. DecryptBioData relies on this order.
                    var scKeyAndIv = new byte[rjnd.Key.Length + rjnd.IV.Length];
                    Buffer.BlockCopy(rjnd.Key, 0, scKeyAndIv, 0, rjnd.Key.Length);
                    Buffer.BlockCopy(rjnd.IV, 0, scKeyAndIv, rjnd.Key.Length, rjnd.IV.Length);

                    // If the certificate yields no RSA public key, the entry is still added but
                    // with a null EncryptedSessionKey.
                    var encryptedSessionKey = rsa?.Encrypt(scKeyAndIv, RSAEncryptionPadding.Pkcs1);
                    encryptionInfo.AsymPaddingMode = "pkcs1";
                    encryptionInfo.EncryptedSessionKey = encryptedSessionKey;
                }
                testX.Add(encryptionInfo);
            }
            result.AsymEncryptionInformation = testX;

			return result;
		}

        /// <summary>
        /// The certificate must carry a private key; its thumbprint selects which recipient entry
        /// is decrypted.
        /// </summary>
        public static SignatureDataContainer DecryptBioData(BiometricServerResponse.BioData encryptedBioData, X509Certificate2 cert)
        {
            if (cert == null || !cert.HasPrivateKey)
                throw new ApplicationException("Certificate must not be null and it must have a private key");

            // The lambda runs only after the private DecryptBioData has checked that EncryptedData
            // and AsymEncryptionInformation are present and non-empty, so it can dereference them
            // directly.
            return DecryptBioData(encryptedBioData, () =>
            {
                // Collects a diagnostic trail per entry, which becomes part of the exception
                // message if no entry could be decrypted.
                StringBuilder sb = new StringBuilder();
                byte[] sessionKeyAndIV = null;
                var found = false;
                for (var i = 0; i < encryptedBioData.AsymEncryptionInformation.Count; i++)
                {
                    var encInfo = encryptedBioData.AsymEncryptionInformation[i];
                    if (encInfo.EncryptionCertificate == null)
                    {
                        sb.AppendLine("\tEncryptionCertificate is null - skip " + i);
                        continue;
                    }
                    if (encInfo.EncryptedSessionKey == null || encInfo.EncryptedSessionKey.Length == 0)
                        sb.AppendLine("\tEncryptedSessionKey is null or EncryptedSessionKey is an empty array - skip" + i);
                    if (string.IsNullOrEmpty(encInfo.AsymPaddingMode) || encInfo.AsymPaddingMode.ToLower() != "pkcs1")
                        sb.AppendLine("\tUnsupported AsymPaddingMode: " + encInfo.AsymPaddingMode + " (supported: pkcs1).");

                    sb.AppendLine("Searching for cert with thumbprint of EncryptionCertificate[" + i + "]: Subject=" + encInfo.EncryptionCertificate.Subject);

                    // Thumbprints are trimmed and compared case-insensitively, so formatting
                    // differences in the hex string do not prevent a match.
                    if (!encInfo.EncryptionCertificate.Thumbprint.Trim().Equals(cert.Thumbprint.Trim(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        sb.AppendLine("\tThumbprint does not match the given certificate - skip: " + encInfo.EncryptionCertificate.Thumbprint);
                        continue;
                    }

                    using (var rsa = cert.GetRSAPrivateKey())
                    {
                        try
                        {
                            sb.AppendLine("\tPrivateKeyFile rights validation for certificate with thumbprint "+Environment.UserDomainName+"\\"+Environment.UserName);
                            // The first entry that decrypts without an exception ends the search;
                            // a failing decryption is logged and the next entry is tried.
                            sessionKeyAndIV = rsa?.Decrypt(encInfo.EncryptedSessionKey, RSAEncryptionPadding.Pkcs1);
                            found = true;
                            break;
                        }
                        catch (Exception ex)
                        {
                            sb.AppendLine("\t" + ex.Message);
                            continue;
                        }
                    }
                }

                // Reached when no entry matched the thumbprint or every matching decryption threw;
                // the collected trail explains why for each entry.
                if (!found)
                {
                    throw new ArgumentException("Could not perform decryption. No key found: " + Environment.NewLine + sb);
                }

                return sessionKeyAndIV;
            });
        }
        /// <summary>
        /// Instead of a single certificate, looks up every entry's certificate by thumbprint in the
        /// personal (My) store of the given location.
        /// </summary>
        public static SignatureDataContainer DecryptBioData(quateza.Sdk.Signing.SignedResponse.BiometricServer.BiometricServerResponse.BioData encryptedBioData, StoreLocation certStoreLocation)
        {
            return DecryptBioData(encryptedBioData, () =>
            {
                StringBuilder sb = new StringBuilder();
                byte[] sessionKeyAndIV = null;
                var found = false;
                // OpenExistingOnly makes Open throw rather than create the store if it does not
                // exist at that location.
                X509Store store = new X509Store(StoreName.My, certStoreLocation);
                store.Open(OpenFlags.OpenExistingOnly);
                // The finally block closes the store however the search ends, including when found
                // is set and the loop breaks.
                try
                {
                    for (var i = 0; i < encryptedBioData.AsymEncryptionInformation.Count; i++)
                    {
                        var encInfo = encryptedBioData.AsymEncryptionInformation[i];
                        if (encInfo.EncryptionCertificate == null)
                        {
                            sb.AppendLine("\tEncryptionCertificate is null - skip " + i);
                            continue;
                        }
                        if (encInfo.EncryptedSessionKey == null || encInfo.EncryptedSessionKey.Length == 0)
                        {
                            sb.AppendLine("\tEncryptedSessionKey is null or EncryptedSessionKey is an empty array - skip" + i);
                        }
                        if (string.IsNullOrEmpty(encInfo.AsymPaddingMode) || encInfo.AsymPaddingMode.ToLower() != "pkcs1")
                        {
                            sb.AppendLine("\tUnsupported AsymPaddingMode: " + encInfo.AsymPaddingMode + " (supported: pkcs1).");
                        }

                        sb.AppendLine("Searching for cert with thumbprint of EncryptionCertificate[" + i + "]: Subject=" + encInfo.EncryptionCertificate.Subject);

                        // validOnly is false, so expired or otherwise unvalidated certificates
                        // with the thumbprint are still candidates.
                        var matches = store.Certificates.Find(X509FindType.FindByThumbprint, encInfo.EncryptionCertificate.Thumbprint, false);
                        bool certFoundWithPrivateKeyAndMatchingThumbprint = false;
                        X509Certificate2 matchingCert = null;
                        // Among several matches, the last one that holds a private key is used.
                        for (var j = 0; j < matches.Count; j++)
                        {
                            if (!matches[j].HasPrivateKey)
                                continue;
                            certFoundWithPrivateKeyAndMatchingThumbprint = true;
                            matchingCert = matches[j];
                        }

                        if (!certFoundWithPrivateKeyAndMatchingThumbprint)
                        {
                            sb.AppendLine("\tNoCert with thumbprint from encrypted response AND private key found - skip " + encInfo.EncryptionCertificate.Subject);
                            continue;
                        }

                        // If the private key is not an RSA key, the cast gives null and the entry
                        // is treated as found with a null session key.
                        using (var rsa = matchingCert.PrivateKey as RSA)
                        {
                            try
                            {
                                sb.AppendLine("\tPrivateKeyFile rights validation for certificate with thumbprint " + Environment.UserDomainName + "\\" + Environment.UserName);
                                sessionKeyAndIV = rsa?.Decrypt(encInfo.EncryptedSessionKey, RSAEncryptionPadding.Pkcs1);
                                found = true;
                                break;
                            }
                            catch (Exception ex)
                            {
                                sb.AppendLine("\t" + ex.Message);
                                continue;
                            }
                        }
                    }
                }
                finally
                {
                    store.Close();
                }
                if (!found)
                {
                    throw new ArgumentException("Could not perform decryption. No key found: " + Environment.NewLine + sb);
                }

                return sessionKeyAndIV;
            });
        }

        /// <summary>
        /// Shared by both public overloads: the key lookup differs, while the checks and the AES
        /// decryption are identical.
        /// </summary>
        private static SignatureDataContainer DecryptBioData(quateza.Sdk.Signing.SignedResponse.BiometricServer.BiometricServerResponse.BioData encryptedBioData, SessionKeyProvider sessionKeyProvider)
        {
            #region "Check Parameters"

            if (encryptedBioData == null || encryptedBioData.EncryptedData == null || encryptedBioData.EncryptedData.Length == 0)
                throw new ArgumentException("encryptedBioData.EncryptedData must not be null and must have length >0!");

            if (encryptedBioData.AsymEncryptionInformation == null || encryptedBioData.AsymEncryptionInformation.Count <= 0)
                throw new ArgumentException("encryptedBioData.AsymEncryptionInformation must not be null or empty!");

            // The provider runs before the algorithm descriptors are checked, so key-lookup
            // failures are reported before unsupported-algorithm errors.
            var scKeyAndIV = sessionKeyProvider();

            // The names are compared case-insensitively against the only values EncryptBioData
            // writes: AES, CBC and PKCS7.
            if (string.IsNullOrEmpty(encryptedBioData.SymEncrAlgName) || encryptedBioData.SymEncrAlgName.ToLower() != "aes")
                throw new ArgumentException("The encryption algorithm is set to an unsupported value: " + encryptedBioData.SymEncrAlgName);

            if (string.IsNullOrEmpty(encryptedBioData.SymEncrBlockMode) || encryptedBioData.SymEncrBlockMode.ToLower() != "cbc")
                throw new ArgumentException("The encryption block mode is set to an unsupported value: " + encryptedBioData.SymEncrBlockMode);

            if (string.IsNullOrEmpty(encryptedBioData.SymEncrPadding) || encryptedBioData.SymEncrPadding.ToLower() != "pkcs7")
                throw new ArgumentException("The encryption padding is set to an unsupported value: " + encryptedBioData.SymEncrPadding);

            if (encryptedBioData.SymEncrKeyLength <= 0)
                throw new ArgumentException("The encryption key length is too small, should be >0, is " + encryptedBioData.SymEncrKeyLength);

            if (encryptedBioData.SymEncrIVLength <= 0)
                throw new ArgumentException("The encryption IV length is too small, should be >0, is " + encryptedBioData.SymEncrIVLength);
            #endregion

            #region "Decrypt the SCKeyAndIV"

            // Lengths are stored in bits and shifted right by three to get bytes: 256 >> 3 = 32
            // key bytes and 128 >> 3 = 16 IV bytes.
            var SKAndIV = new byte[encryptedBioData.SymEncrKeyLength >> 3];
            var IV = new byte[encryptedBioData.SymEncrIVLength >> 3];

            // The provider's array must hold at least key length plus IV length bytes, laid out as
            // key first and IV after it, or BlockCopy throws.
            Buffer.BlockCopy(scKeyAndIV, 0, SKAndIV, 0, SKAndIV.Length);
            Buffer.BlockCopy(scKeyAndIV, SKAndIV.Length, IV, 0, IV.Length);

            var rjnd = Rijndael.Create();
            // KeySize is set before Key, because setting KeySize afterwards would discard the
            // assigned key.
            rjnd.KeySize = encryptedBioData.SymEncrKeyLength;
            rjnd.Mode = CipherMode.CBC;
            rjnd.Padding = PaddingMode.PKCS7;
            rjnd.Key = SKAndIV;
            rjnd.IV = IV;

            // A wrong key or IV usually surfaces here as a padding failure thrown by
            // TransformFinalBlock.
            var decryptedSignatureData =
                rjnd.CreateDecryptor().TransformFinalBlock(encryptedBioData.EncryptedData, 0,
                    encryptedBioData.EncryptedData.Length);

            // The decrypted bytes are the canonical XML that EncryptBioData encrypted, so they are
            // parsed back into a container.
            var sigData = SignatureDataContainer.FromXmlDocument(SafeXmlDocument.FromBytes(decryptedSignatureData, false));
            #endregion

            return sigData;
        }

        /// <summary>
        /// Both hashing and encryption use these bytes, so a hash computed here at verification
        /// time matches only if the container produces the same XML as when it was encrypted.
        /// </summary>
        private static byte[] GetCanonicalizedByteRepresentation(SignatureDataContainer sdc)
	    {
            // (2b) Canonicalization
            // (2b.1) Create XmlDocument from SigDataContainer and save to stream
            var sigXmlDoc = sdc.ToXmlDocument();
		    // The document is first written unformatted as UTF-8 and then reloaded, so
		    // canonicalization works on a parsed copy of that serialized form.
		    using (var msSig = new MemoryStream())
		    {
		        using (var xtw = new XmlTextWriter(msSig, Encoding.UTF8) { Formatting = Formatting.None })
		        {
		            sigXmlDoc.WriteTo(xtw);
		            xtw.Flush();

		            // now load resulting xml back to XmlDocument and perform canonicalization
		            var sigXmlDocLoaded = SafeXmlDocument.NewInstance(false);
		            // Rewinds the stream written above; without this, Load would start reading at
		            // the end.
		            msSig.Position = 0;
		            sigXmlDocLoaded.Load(msSig);
		            // The false argument selects canonical XML without comments.
		            var transform = new XmlDsigC14NTransform(false);

		            transform.LoadInput(sigXmlDocLoaded);
		            // For an XmlDocument input the transform returns a MemoryStream, which this
		            // cast relies on.
		            using (var msSigReTransform = (MemoryStream) transform.GetOutput())
		            {
		                var sigDataBytes = msSigReTransform.ToArray();
		                xtw.Close();
		                msSigReTransform.Close();

		                return sigDataBytes;
		            }
		        }
		    }
	    }

        /// <summary>
        /// Verifies that the signature data in the dataContainer matches with the hash in the BioData
        /// </summary>
        /// <param name="sdc">SignatureDataContainer</param>
        /// <param name="encBioData">BioData of the corresponding SignatureDataContainer</param>
        /// <returns>True if OK, false otherwise</returns>
        public static bool VerifySignatureDataContainerIntegrity(SignatureDataContainer sdc, BiometricServerResponse.BioData encBioData)
        {
            // Null arguments and a missing hash or OID throw instead of returning false; false
            // means only that the hashes differ.
            if (sdc == null)
                throw new ArgumentNullException(nameof(sdc));
            if (encBioData == null)
                throw new ArgumentNullException(nameof(encBioData));
            if (encBioData.BioDataHash == null || encBioData.BioDataHash.Length == 0 ||
                string.IsNullOrEmpty(encBioData.HashAlgOid))
                throw new ArgumentException("The bioData.BioDataHash must not be null or empty. The bioData.HashAlgOid must no be null or empty.");

            // Canonicalizes exactly as EncryptBioData did, so an unchanged container hashes to the
            // stored BioDataHash.
            var data = GetCanonicalizedByteRepresentation(sdc);
            byte[] hash;
            // OIDs are compared ordinally and must match exactly, with no trimming or case
            // folding.
            if (encBioData.HashAlgOid.Equals("1.2.840.113549.2.5", StringComparison.Ordinal))
            {
                // MD5 is accepted here even though EncryptBioData never writes its OID.
                hash = MD5.Create().ComputeHash(data);
            }
            else if (encBioData.HashAlgOid.Equals("1.3.14.3.2.26", StringComparison.Ordinal))
            {
                hash = SHA1.Create().ComputeHash(data);
            }
            else if (encBioData.HashAlgOid.Equals("2.16.840.1.101.3.4.2.1", StringComparison.Ordinal))
            {
                hash = SHA256.Create().ComputeHash(data);
            }
            else if (encBioData.HashAlgOid.Equals("2.16.840.1.101.3.4.2.3", StringComparison.Ordinal))
            {
                hash = SHA512.Create().ComputeHash(data);
            }
            else
            {
                throw new ArgumentException("Unsupported BioData hash algorithm: " + encBioData.HashAlgOid + ". The SignatureData cannot be verified nor decrypted in compliance with BioServer URL interface.");
            }
            
            // A digest whose length differs from the stored hash, for example a SHA-256 value
            // against a SHA-1 hash, returns false.
            return CompareBytes(hash, encBioData.BioDataHash);
        }

        /// <summary>
        /// Returns true only for two non-null arrays of equal length with identical bytes; a null
        /// on either side gives false.
        /// </summary>
        private static bool CompareBytes(byte[] a, byte[] b)
        {
            if (a == null || b == null)
                return false;
            if (a.Length != b.Length)
                return false;
            for (var i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }
	}
}
