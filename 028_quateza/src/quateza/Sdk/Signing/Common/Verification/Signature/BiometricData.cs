/*
 * Holds an encrypted pen-signature blob with its format version and turns it back into usable
 * data. For the three container versions, the To...Container methods read the bytes as UTF-32 XML
 * and parse the matching container type, each refusing a mismatched version. Any other version
 * goes through DecryptSignature, which splits the blob into an RSA-encrypted symmetric key, an IV
 * and ciphertext, and decrypts with the given certificate's private key. When the platform RSA
 * provider reports a missing key, key decryption falls back to BouncyCastle using key parameters
 * converted by GetKeyPair and its DSA and RSA helpers.
 */
using System;
using System.IO;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

using Tum.Biometric.PenSignature;
using Tum.CryptoManager;

using quateza.Sdk.Biometric.Erep;
using quateza.Sdk.Biometric.Erep.v10;
using quateza.Sdk.Biometric.Erep.v11;
using quateza.Sdk.Biometric.Erep.v12;
using quateza.Sdk.Biometric.Erep.v13;
using quateza.Sdk.Biometric.Erep.v14;
using quateza.Sdk.Biometric.Esignature;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Crypto;
using quateza.Sdk.Pdf;
using quateza.Sdk.Signing.Common.Verification.Certificate;
using quateza.Sdk.Signing.Common.Verification.Signature;

namespace quateza.Sdk.Signing.Common.Verification.Signature {
	public class BiometricData {

		#region private member
		byte[] _encryptedPenSignature;
		X509Certificate2 _encryptionCertificate;
		EncryptedPenSigVersions _encryptedPenSignatureVersion;
		#endregion

		#region public getter & Member
		public byte[] EncryptedPenSignature {
			get { return _encryptedPenSignature; }
			set { _encryptedPenSignature = value; }
		}
		public X509Certificate2 EncryptionCertificate {
			get { return _encryptionCertificate; }
			set { _encryptionCertificate = value; }
		}
		public EncryptedPenSigVersions PenSignatureVersion {
			get { return _encryptedPenSignatureVersion; }
			set { _encryptedPenSignatureVersion = value; }
		}
		#endregion


		#region override functions for container data classes


		/// <summary>
		/// Reads the stored bytes as UTF-32 text holding container XML and parses it. Throws
		/// ArgumentNullException when no bytes are set and ArgumentException when
		/// PenSignatureVersion is not EncryptedSignatureDataContainer. The Step-Over and Signotec
		/// methods below follow the same steps for their own versions.
		/// </summary>
		public quateza.Sdk.Biometric.Signature.Types.Signature.EncryptedSignatureDataContainer ToEncryptedSignatureDataContainer() {
			if(EncryptedPenSignature == null) {
				throw new ArgumentNullException("EncryptedPenSignature");
			} else if(PenSignatureVersion != EncryptedPenSigVersions.EncryptedSignatureDataContainer) {
				throw new ArgumentException(string.Format(Global.INVALID_PEN_SIGNATURE_VERSION, EncryptedPenSigVersions.EncryptedSignatureDataContainer, PenSignatureVersion));
			}

			// UTF-32 uses four bytes per character, so a 40-byte blob yields a 10-character
			// string; the bytes must have been written with the same encoding for the XML to
			// parse.
			string encSignDataContainerString = System.Text.Encoding.UTF32.GetString(EncryptedPenSignature);
			return quateza.Sdk.Biometric.Signature.Types.Signature.EncryptedSignatureDataContainer.FromXmlString(encSignDataContainerString);
		}
		public quateza.Sdk.Biometric.Signature.Types.Signature.StepOverSignatureDataContainer ToStepOverSignatureDataContainer() {
			if(EncryptedPenSignature == null) {
				throw new ArgumentNullException("EncryptedPenSignature");
			} else if(PenSignatureVersion != EncryptedPenSigVersions.StepOverSignatureDataContainer) {
				throw new ArgumentException(string.Format(Global.INVALID_PEN_SIGNATURE_VERSION, EncryptedPenSigVersions.StepOverSignatureDataContainer, PenSignatureVersion));
			}

			string encSignDataContainerString = System.Text.Encoding.UTF32.GetString(EncryptedPenSignature);
			return quateza.Sdk.Biometric.Signature.Types.Signature.StepOverSignatureDataContainer.FromXmlString(encSignDataContainerString);
		}
		public quateza.Sdk.Biometric.Signature.Types.Signature.SignotecSignatureDataContainer ToSignotecSignatureDataContainer() {
			if(EncryptedPenSignature == null) {
				throw new ArgumentNullException("EncryptedPenSignature");
			} else if(PenSignatureVersion != EncryptedPenSigVersions.SignotecSignatureDataContainer) {
				throw new ArgumentException(string.Format(Global.INVALID_PEN_SIGNATURE_VERSION, EncryptedPenSigVersions.SignotecSignatureDataContainer, PenSignatureVersion));
			}

			string encSignDataContainerString = System.Text.Encoding.UTF32.GetString(EncryptedPenSignature);
			return quateza.Sdk.Biometric.Signature.Types.Signature.SignotecSignatureDataContainer.FromXmlString(encSignDataContainerString);
		}
		#endregion

		/// <summary>
		/// Decrypts a blob laid out as [RSA-encrypted symmetric key][IV][ciphertext] and returns
		/// the plaintext as ASCII. Argument checks run before the try block and surface unchanged,
		/// while any failure during decryption is wrapped in one Exception with the original as its
		/// inner exception.
		/// </summary>
		public string DecryptSignature(X509Certificate2 decryptionCertificate) {


			// Container versions are refused because their bytes are UTF-32 XML rather than this
			// encrypted layout; callers must use the matching To...Container method.
			if(EncryptedPenSignature == null) {
				throw new ArgumentNullException("EncryptedPenSignature");
			} else if((PenSignatureVersion == EncryptedPenSigVersions.StepOverSignatureDataContainer) 
						|| (PenSignatureVersion == EncryptedPenSigVersions.EncryptedSignatureDataContainer) 
						|| PenSignatureVersion == EncryptedPenSigVersions.SignotecSignatureDataContainer) {
				throw new ArgumentException(string.Format(Global.UNSUPPORTED_PEN_SIGNATURE_VERSION, 
					EncryptedPenSigVersions.StepOverSignatureDataContainer, 
					EncryptedPenSigVersions.EncryptedSignatureDataContainer, 
					EncryptedPenSigVersions.SignotecSignatureDataContainer, 
					PenSignatureVersion));
			} else if(decryptionCertificate == null) {
				throw new ArgumentNullException("DecryptionCertificate");
			} else if(!decryptionCertificate.HasPrivateKey) {
				throw new ArgumentException("Certificate has no private key");
			}


			try {
				// The cast needs an RSACryptoServiceProvider key; any other key type throws
				// InvalidCastException, which the outer catch wraps.
				System.Security.Cryptography.RSACryptoServiceProvider RSAKey = (System.Security.Cryptography.RSACryptoServiceProvider)decryptionCertificate.PrivateKey;

				// The default symmetric algorithm supplies the IV length and the decryptor, so the
				// blob must have been encrypted with that same algorithm.
				System.Security.Cryptography.SymmetricAlgorithm symAlg = System.Security.Cryptography.SymmetricAlgorithm.Create();

				// KeySize is in bits, so shifting right by 3 gives bytes: with a 2048-bit key, the
				// first 256 bytes of the blob are the encrypted symmetric key.
				byte[] encryptedKey = new byte[RSAKey.KeySize >> 3];
				Buffer.BlockCopy(EncryptedPenSignature, 0, encryptedKey, 0, encryptedKey.Length);
                System.Security.Cryptography.RSAPKCS1KeyExchangeDeformatter RSADeformatter = new System.Security.Cryptography.RSAPKCS1KeyExchangeDeformatter(RSAKey);
                RSADeformatter.SetKey(RSAKey);

				byte[] key;
          // Only a failure whose message contains "Key does not exist." switches to the
          // BouncyCastle path with exported key parameters; any other failure is rethrown and then
          // wrapped by the outer catch.
          try {
            key = RSADeformatter.DecryptKeyExchange(encryptedKey);
          } catch (Exception ex) {
            if (ex.Message.Contains("Key does not exist.")) {
              key = DecryptKeyExchangeBc(decryptionCertificate, encryptedKey);
            } else {
              throw;
            }
          }

				if(key == null) {
					throw new Exception("Could not decrypt symmetric key");
				}

				// Extract initialization vector
				byte[] IV = new byte[symAlg.IV.Length];
				// The IV follows directly after the encrypted key; with a 256-byte key block and a
				// 16-byte IV, it occupies bytes 256 to 271.
				Buffer.BlockCopy(EncryptedPenSignature, encryptedKey.Length, IV, 0, IV.Length);

				// All bytes after the key and IV are ciphertext: continuing the example, a
				// 400-byte blob leaves 128 bytes from offset 272, which TransformFinalBlock
				// decrypts in one call.
				System.Security.Cryptography.ICryptoTransform cryptTransform = symAlg.CreateDecryptor(key, IV);

				// Decrypt signature
				byte[] decryptedData = cryptTransform.TransformFinalBlock(EncryptedPenSignature, encryptedKey.Length + IV.Length, EncryptedPenSignature.Length - (encryptedKey.Length + IV.Length));

				// ASCIIEncoding turns any byte above 0x7F into '?', so the plaintext is expected
				// to be ASCII text.
				return new System.Text.ASCIIEncoding().GetString(decryptedData);
			} catch(Exception e) {
				throw new Exception("Could not decrypt pen data. Make sure the correct certificate is being used.", e);
			}
		}

		/// <summary>
		/// Decrypts the key block with PKCS#1 v1.5 padding over a raw RSA engine; Init(false, ...)
		/// selects decryption with the private half of the converted pair. A CryptographicException
		/// while exporting the key is rethrown as AdobeSignatureException.
		/// </summary>
		private static byte[] DecryptKeyExchangeBc(X509Certificate2 certificate, byte[] encryptedKey) {
			Org.BouncyCastle.Crypto.IAsymmetricBlockCipher cipher = new Org.BouncyCastle.Crypto.Encodings.Pkcs1Encoding(new Org.BouncyCastle.Crypto.Engines.RsaEngine());
			Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair keyPair;
			try {
				keyPair = GetKeyPair(certificate.PrivateKey);
			} catch(System.Security.Cryptography.CryptographicException ex) {
				throw new quateza.Sdk.Signing.Adobe.Exceptions.AdobeSignatureException("Could not export private key", ex);
			}

			cipher.Init(false, keyPair.Private);
			return cipher.ProcessBlock(encryptedKey, 0, encryptedKey.Length);
		}

		/// <summary>
		/// Exports the platform key's parameters, private values included, and converts them to a
		/// BouncyCastle pair. DSA is tried before RSA, and any other key type throws
		/// ArgumentException.
		/// </summary>
		private static Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair GetKeyPair(System.Security.Cryptography.AsymmetricAlgorithm privateKey) {
			System.Security.Cryptography.DSACryptoServiceProvider dsaKey = privateKey as System.Security.Cryptography.DSACryptoServiceProvider;
			if(dsaKey != null) {
				return GetDsaKeyPair(dsaKey.ExportParameters(true));
			}

			System.Security.Cryptography.RSACryptoServiceProvider rsaKey = privateKey as System.Security.Cryptography.RSACryptoServiceProvider;
			if(rsaKey != null) {
				return GetRsaKeyPair(rsaKey.ExportParameters(true));
			}

			throw new ArgumentException("Unsupported key algorithm", "privateKey");
		}

		/// <summary>
		/// Builds the DSA domain parameters, attaching validation parameters only when the exported
		/// Seed is present, then wraps public Y and private X around that same domain.
		/// </summary>
		private static Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair GetDsaKeyPair(System.Security.Cryptography.DSAParameters dsaParameters) {
			Org.BouncyCastle.Crypto.Parameters.DsaValidationParameters validationParameters = dsaParameters.Seed != null
				? new Org.BouncyCastle.Crypto.Parameters.DsaValidationParameters(dsaParameters.Seed, dsaParameters.Counter)
				: null;

			// BigInteger(1, bytes) reads each array as a positive big-endian magnitude, so a
			// leading byte of 0x80 or above is not taken as a negative sign.
			Org.BouncyCastle.Crypto.Parameters.DsaParameters parameters = new Org.BouncyCastle.Crypto.Parameters.DsaParameters(
				new Org.BouncyCastle.Math.BigInteger(1, dsaParameters.P),
				new Org.BouncyCastle.Math.BigInteger(1, dsaParameters.Q),
				new Org.BouncyCastle.Math.BigInteger(1, dsaParameters.G),
				validationParameters);

			Org.BouncyCastle.Crypto.Parameters.DsaPublicKeyParameters publicKey = new Org.BouncyCastle.Crypto.Parameters.DsaPublicKeyParameters(new Org.BouncyCastle.Math.BigInteger(1, dsaParameters.Y), parameters);
			Org.BouncyCastle.Crypto.Parameters.DsaPrivateKeyParameters privateKey = new Org.BouncyCastle.Crypto.Parameters.DsaPrivateKeyParameters(new Org.BouncyCastle.Math.BigInteger(1, dsaParameters.X), parameters);

			return new Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair(publicKey, privateKey);
		}

		/// <summary>
		/// Builds the public key from modulus and exponent, and the private key in CRT form from D,
		/// P, Q, DP, DQ and InverseQ.
		/// </summary>
		private static Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair GetRsaKeyPair(System.Security.Cryptography.RSAParameters rsaParameters) {
			Org.BouncyCastle.Math.BigInteger modulus = new Org.BouncyCastle.Math.BigInteger(1, rsaParameters.Modulus);
			Org.BouncyCastle.Math.BigInteger exponent = new Org.BouncyCastle.Math.BigInteger(1, rsaParameters.Exponent);

			Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters publicKey = new Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters(false, modulus, exponent);
			Org.BouncyCastle.Crypto.Parameters.RsaPrivateCrtKeyParameters privateKey = new Org.BouncyCastle.Crypto.Parameters.RsaPrivateCrtKeyParameters(
				modulus,
				exponent,
				new Org.BouncyCastle.Math.BigInteger(1, rsaParameters.D),
				new Org.BouncyCastle.Math.BigInteger(1, rsaParameters.P),
				new Org.BouncyCastle.Math.BigInteger(1, rsaParameters.Q),
				new Org.BouncyCastle.Math.BigInteger(1, rsaParameters.DP),
				new Org.BouncyCastle.Math.BigInteger(1, rsaParameters.DQ),
				new Org.BouncyCastle.Math.BigInteger(1, rsaParameters.InverseQ));

			return new Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair(publicKey, privateKey);
		}

	}
}
