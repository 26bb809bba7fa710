using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Encodings;
using quateza.Sdk.CryptoUtilities.Digests;

namespace quateza.Sdk.CryptoUtilities.AsymmetricSigners
{
	/// <summary>
	/// RSA signer.
	/// </summary>
	public class RsaSigner : AsymmetricSigner
	{
		/// <summary>
		/// The size is in bits, not bytes. A 2048-bit modulus gives 2048, while the signature
		/// itself is 256 bytes.
		/// </summary>
		public override int GetSignatureSize()
		{
			return ((RsaKeyParameters)Certificate.GetPublicKey()).Modulus.BitLength;
		}

		/// <summary>
		/// RSA Signiert die gelieferten Daten
		/// </summary>
		/// <param name="dataToSign">Zu signierende Daten</param>
		/// <param name="sigAlg">Signaturalgorithmus</param>
		/// <returns>Signierte Daten</returns>
		public byte[] SignData(byte[] dataToSign, SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg)
		{
			// The hash algorithm is resolved before the key is read, so an unsupported sigAlg
			// throws ArgumentException even if a fallback would exist.
			IDigest hashAlg = GetHashAlgorithm(sigAlg);
			RSA privateKey = MsCertificate.GetRSAPrivateKey();
			// Only a CryptographicException, for example when the private key cannot be exported,
			// leads to the BCL fallback. A null privateKey makes GetAsymmetricKeyPair throw
			// ArgumentException, which is not caught.
			try
			{
				AsymmetricCipherKeyPair keyPair = GetAsymmetricKeyPair(privateKey);
				return RawSign(dataToSign, hashAlg, keyPair.Private);
			}
			catch (CryptographicException e)
			{
				SdkLogging.Log("Information; Trying BCL RSA", e);
				// The fallback signs with PKCS#1 v1.5 like the Bouncy Castle path, but supports
				// only MD5, SHA-1, SHA-256, SHA-384 and SHA-512. Other algorithms throw
				// ArgumentOutOfRangeException here.
				return BclSignData(privateKey, dataToSign, sigAlg);
			}
		}

		/// <summary>
		/// RSA Signiert die gelieferten Daten
		/// </summary>
		/// <param name="dataToSign">Zu signierende Daten</param>
		/// <param name="sigAlg">Signaturalgorithmus</param>
		/// <param name="key">Private Key</param>
		/// <returns>Signierte Daten</returns>
		public byte[] SignData(byte[] dataToSign, SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg, RSACryptoServiceProvider key)
		{
			IDigest hashAlg = GetHashAlgorithm(sigAlg);
			AsymmetricKeyParameter keyParam = GetRsaKeyPair(key).Private;
			return RawSign(dataToSign, hashAlg, keyParam);
		}

		/// <summary>
		/// Signs a given data hash with the specified sigAlg
		/// </summary>
		/// <param name="dataHash">The hash that should be signed</param>
		/// <param name="sigAlg">The signature algorithm</param>
		/// <returns>A signature</returns>
		public byte[] SignDataByHash(byte[] dataHash, SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg)
		{
			return SignDataByHash(dataHash, GetDigestAlgorithmOid(sigAlg));
		}

		public byte[] SignDataByHash(byte[] dataHash, Digest.DigestAlgorithms digestAlgorithm)
		{
			IDigest hashAlg = GetHashAlgorithm(digestAlgorithm);

			RSA privateKey = MsCertificate.GetRSAPrivateKey();
			try
			{
				AsymmetricCipherKeyPair keyPair = GetAsymmetricKeyPair(privateKey);
				return RawSignHash(dataHash, hashAlg, keyPair.Private);
			}
			catch (CryptographicException e)
			{
				SdkLogging.Log("Information; Trying BCL RSA", e);
				// Same fallback as in SignData, limited to the digests that GetHashAlgorithmName
				// maps.
				return BclSignHash(privateKey, dataHash, digestAlgorithm);
			}
		}

		/// <summary>
		/// Signs a given data hash with the specified sigAlg
		/// </summary>
		/// <param name="dataHash">The hash that should be signed</param>
		/// <param name="key">The private key</param>
		/// <param name="sigAlg">The signature algorithm</param>
		/// <returns>A signature</returns>
		public byte[] SignDataByHash(byte[] dataHash, SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg, RSACryptoServiceProvider key)
		{
			return SignDataByHash(dataHash, GetDigestAlgorithmOid(sigAlg), key);
		}

		/// <summary>
		/// Signs a given data hash with the specified sigAlg
		/// </summary>
		/// <param name="dataHash">The hash that should be signed</param>
		/// <param name="digestAlg">alg OID</param>
		/// <param name="key">The private key</param>
		/// <returns>A signature</returns>
		public byte[] SignDataByHash(byte[] dataHash, Digest.DigestAlgorithms digestAlg, RSACryptoServiceProvider key)
		{
			// DigestAdapter is used instead of the virtual GetHashAlgorithm, so a subclass
			// override does not affect this overload.
			IDigest hashAlg = new DigestAdapter(digestAlg).GetDigest();
			AsymmetricKeyParameter keyParam = GetRsaKeyPair(key).Private;
			return RawSignHash(dataHash, hashAlg, keyParam);
		}

		/// <summary>
		/// Verifies the specified data
		/// </summary>
		/// <param name="dataToVerify">The data to verify</param>
		/// <param name="signature">The signature</param>
		/// <param name="sigAlg">The signature algorithm</param>
		/// <returns>bool</returns>
		public bool VerifyData(byte[] dataToVerify, byte[] signature, SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg)
		{
			IDigest hashAlg = GetHashAlgorithm(sigAlg);
			RsaKeyParameters KeyParam = (RsaKeyParameters)Certificate.GetPublicKey();
			return RawVerify(dataToVerify, signature, hashAlg, KeyParam);
		}

		/// <summary>
		/// Verifies the specified data
		/// </summary>
		/// <param name="dataToVerify">The data to verify</param>
		/// <param name="signature">The signature</param>
		/// <param name="sigAlg">The signature algorithm</param>
		/// <param name="key">The public key</param>
		/// <returns>bool</returns>
		public bool VerifyData(byte[] dataToVerify, byte[] signature, SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg, RSACryptoServiceProvider key)
		{
			IDigest hashAlg = GetHashAlgorithm(sigAlg);
			RsaKeyParameters KeyParam = (RsaKeyParameters)GetPublicKeyParameters(key);
			return RawVerify(dataToVerify, signature, hashAlg, KeyParam);
		}

		/// <summary>
		/// Verifies a given signature on a data hash
		/// </summary>
		/// <param name="dataHash">The data hash that was signed</param>
		/// <param name="signature">The signature</param>
		/// <param name="sigAlg">The signature algorithm</param>
		/// <returns>bool</returns>
		public bool VerifyDataByHash(byte[] dataHash, byte[] signature, SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg)
		{
			IDigest hashAlg = GetHashAlgorithm(sigAlg);
			RsaKeyParameters KeyParam = (RsaKeyParameters)Certificate.GetPublicKey();
			return RawVerifyHash(dataHash, signature, hashAlg, KeyParam);
		}

		/// <summary>
		/// Verifies a given signature on a data hash
		/// </summary>
		/// <param name="dataHash">The data hash that was signed</param>
		/// <param name="signature">The signature</param>
		/// <param name="digestAlg">alg OID</param>
		/// <returns>bool</returns>
		public bool VerifyDataByHash(byte[] dataHash, byte[] signature, Digest.DigestAlgorithms digestAlg)
		{
			// Like the signing overload with a key, this bypasses the virtual GetHashAlgorithm.
			IDigest hashAlg = new DigestAdapter(digestAlg).GetDigest();
			RsaKeyParameters KeyParam = (RsaKeyParameters)Certificate.GetPublicKey();
			return RawVerifyHash(dataHash, signature, hashAlg, KeyParam);
		}

		/// <summary>
		/// Verifies a given signature on a data hash
		/// </summary>
		/// <param name="dataHash">The data hash that was signed</param>
		/// <param name="signature">The signature</param>
		/// <param name="sigAlg">The signature algorithm</param>
		/// <param name="key">The public key</param>
		/// <returns>bool</returns>
		public bool VerifyDataByHash(byte[] dataHash, byte[] signature, SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg, RSACryptoServiceProvider key)
		{
			IDigest hashAlg = GetHashAlgorithm(sigAlg);
			RsaKeyParameters KeyParam = (RsaKeyParameters)GetPublicKeyParameters(key);
			return RawVerifyHash(dataHash, signature, hashAlg, KeyParam);
		}

		/// <summary>
		/// Returns the appropriate digest algorithm for a signature algorithm (OID)
		/// </summary>
		protected virtual IDigest GetHashAlgorithm(SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg)
		{
			// RsaWithSha1 and RsaWithSha1_160 both map to SHA-1. Keep this mapping in step with
			// GetDigestAlgorithmOid.
			switch(sigAlg)
			{
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithMd2:
					return new MD2Digest();
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithMd4:
					return new MD4Digest();
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithMd5:
					return new MD5Digest();
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithRipeMd160:
					return new RipeMD160Digest();
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha1:
					return new Sha1Digest();
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha1_160:
					return new Sha1Digest();
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha224:
					return new Sha224Digest();
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha256:
					return new Sha256Digest();
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha384:
					return new Sha384Digest();
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha512:
					return new Sha512Digest();
				default:
					throw new ArgumentException("Unknown Result Algorithm " + sigAlg);
			}
		}

		/// <summary>
		/// Returns the appropriate digest algorithm for a digest algorithm (OID)
		/// </summary>
		protected virtual IDigest GetHashAlgorithm(Digest.DigestAlgorithms sigAlg)
		{
			switch(sigAlg)
			{
				case Digest.DigestAlgorithms.Md2:
					return new MD2Digest();
				case Digest.DigestAlgorithms.Md4:
					return new MD4Digest();
				case Digest.DigestAlgorithms.Md5:
					return new MD5Digest();
				case Digest.DigestAlgorithms.RipeMd160:
					return new RipeMD160Digest();
				case Digest.DigestAlgorithms.Sha1:
					return new Sha1Digest();
				case Digest.DigestAlgorithms.Sha224:
					return new Sha224Digest();
				case Digest.DigestAlgorithms.Sha256:
					return new Sha256Digest();
				case Digest.DigestAlgorithms.Sha384:
					return new Sha384Digest();
				case Digest.DigestAlgorithms.Sha512:
					return new Sha512Digest();
				default:
					throw new ArgumentOutOfRangeException(nameof(sigAlg));
			}
		}

		/// <summary>
		/// MD2, MD4, RIPEMD-160 and SHA-224 are not mapped here, so they work only on the Bouncy
		/// Castle path.
		/// </summary>
		private HashAlgorithmName GetHashAlgorithmName(Digest.DigestAlgorithms digestAlg)
		{
			switch (digestAlg)
			{
				case Digest.DigestAlgorithms.Md5:
					return HashAlgorithmName.MD5;

				case Digest.DigestAlgorithms.Sha1:
					return HashAlgorithmName.SHA1;

				case Digest.DigestAlgorithms.Sha256:
					return HashAlgorithmName.SHA256;

				case Digest.DigestAlgorithms.Sha384:
					return HashAlgorithmName.SHA384;

				case Digest.DigestAlgorithms.Sha512:
					return HashAlgorithmName.SHA512;

				default:
					throw new ArgumentOutOfRangeException(nameof(digestAlg), digestAlg, "Only algorithms supported by .NETFramework.");
			}
		}

		/// <summary>
		/// RsaWithSha1_160 is not mapped here even though it selects SHA-1 elsewhere, so the BCL
		/// fallback rejects it.
		/// </summary>
		private HashAlgorithmName GetHashAlgorithmName(SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg)
		{
			switch (sigAlg)
			{
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithMd5:
					return HashAlgorithmName.MD5;

				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha1:
					return HashAlgorithmName.SHA1;

				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha256:
					return HashAlgorithmName.SHA256;
				
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha384:
					return HashAlgorithmName.SHA384;

				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha512:
					return HashAlgorithmName.SHA512;

				default:
					throw new ArgumentOutOfRangeException(nameof(sigAlg), sigAlg, "Only algorithms supported by .NETFramework.");
			}
		}

		private Digest.DigestAlgorithms GetDigestAlgorithmOid(SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg)
		{
			switch(sigAlg)
			{
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithMd2:
					return Digest.DigestAlgorithms.Md2;
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithMd4:
					return Digest.DigestAlgorithms.Md4;
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithMd5:
					return Digest.DigestAlgorithms.Md5;
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithRipeMd160:
					return Digest.DigestAlgorithms.RipeMd160;
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha1:
					return Digest.DigestAlgorithms.Sha1;
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha1_160:
					return Digest.DigestAlgorithms.Sha1;
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha224:
					return Digest.DigestAlgorithms.Sha224;
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha256:
					return Digest.DigestAlgorithms.Sha256;
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha384:
					return Digest.DigestAlgorithms.Sha384;
				case SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha512:
					return Digest.DigestAlgorithms.Sha512;
				default:
					throw new ArgumentException("Unknown Result Algorithm " + sigAlg);
			}
		}

		/// <summary>
		/// Signiert die gelieferten Daten
		/// </summary>
		/// <param name="dataToSign">Zu signierende Daten</param>
		/// <param name="sigAlg">Signaturalgorithmus</param>
		/// <param name="privateKey">Private Key</param>
		/// <returns>Signierte Daten</returns>
		private byte[] BclSignData(RSA privateKey, byte[] dataToSign, SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg)
		{
			return privateKey.SignData(dataToSign, GetHashAlgorithmName(sigAlg), RSASignaturePadding.Pkcs1);
		}

		/// <summary>
		/// Signiert den gelieferten Datenhash
		/// </summary>
		/// <param name="privateKey">Private Key</param>
		/// <param name="dataHash">Zu signierender Datenhash</param>
		/// <param name="digestAlg">Hashverfahren</param>
		/// <returns>Signierte Daten</returns>
		private byte[] BclSignHash(RSA privateKey, byte[] dataHash, Digest.DigestAlgorithms digestAlg)
		{
			return privateKey.SignHash(dataHash, GetHashAlgorithmName(digestAlg), RSASignaturePadding.Pkcs1);
		}

		/// <summary>
		/// Gets an RSA keypair from the given private key
		/// </summary>
		/// <param name="privateKey">The .NET private key</param>
		/// <returns>Bouncy Castle key pair</returns>
		private AsymmetricCipherKeyPair GetAsymmetricKeyPair(AsymmetricAlgorithm privateKey)
		{
			// A non-RSA key yields null from the cast and is reported as a missing key.
			RSA privateKeyRsa = privateKey as RSA;

			if (privateKeyRsa is null)
			{
				throw new ArgumentException("Private key is missing.", nameof(privateKey));
			}

			// Exporting with true needs an exportable private key. Otherwise it throws
			// CryptographicException, which the callers use to switch to BCL signing.
			return Utilities.GetRsaKeyPair(privateKeyRsa.ExportParameters(true));
		}

		/// <summary>
		/// Gets an RSA keypair from the given private key
		/// </summary>
		/// <param name="privKey">The .NET private key</param>
		/// <returns>Bouncy Castle key pair</returns>
		private AsymmetricCipherKeyPair GetRsaKeyPair(RSACryptoServiceProvider privKey)
		{
			// Round-trips the key through its XML form into a new RSA instance before exporting
			// the private parameters. ToXmlString(true) throws if the key is not exportable, and
			// this is not caught by the callers.
			var rsa = RSA.Create();
			rsa.FromXmlString(privKey.ToXmlString(true));

			return Utilities.GetRsaKeyPair(rsa.ExportParameters(true));
		}

		/// <summary>
		/// Gets the Bouncy Castle public key parameters from the given public key
		/// </summary>
		/// <param name="pubKey">The .NET public key</param>
		/// <returns>Bouncy Castle key parameters</returns>
		private AsymmetricKeyParameter GetPublicKeyParameters(RSACryptoServiceProvider pubKey)
		{
			var rsa = RSA.Create();
			rsa.FromXmlString(pubKey.ToXmlString(false));

			// Converting .NET public key into corresponding Bouncy Castle key
			var parameters = rsa.ExportParameters(false);
			// Sign 1 makes Bouncy Castle read the big-endian modulus and exponent as positive,
			// even when the top bit is set.
			var rsaParams = new RsaKeyParameters(false, new Org.BouncyCastle.Math.BigInteger(1, parameters.Modulus), new Org.BouncyCastle.Math.BigInteger(1, parameters.Exponent));
			return rsaParams;
		}

		/// <summary>
		/// Signiert die gelieferten Daten
		/// </summary>
		/// <param name="dataToSign">Zu signierende Daten</param>
		/// <param name="hashAlg">Das zu verwendende Hashverfahren</param>
		/// <param name="privateKey">Private Key</param>
		/// <returns>Signiertes Datenfeld</returns>
		private byte[] RawSign(byte[] dataToSign, IDigest hashAlg, AsymmetricKeyParameter privateKey)
		{
			// RsaDigestSigner hashes dataToSign itself and applies PKCS#1 v1.5 padding with a
			// DigestInfo.
			var signer = new RsaDigestSigner(hashAlg);
			signer.Init(true, privateKey);
			signer.BlockUpdate(dataToSign, 0, dataToSign.Length);
			return signer.GenerateSignature();
		}

		/// <summary>
		/// Signiert die gelieferten Daten
		/// </summary>
		/// <param name="dataHash">Zu signierender Datenhash</param>
		/// <param name="hashAlg">Das zu verwendende Hashverfahren</param>
		/// <param name="privateKey">Private Key</param>
		/// <returns>Signiertes Datenfeld</returns>
		private byte[] RawSignHash(byte[] dataHash, IDigest hashAlg, AsymmetricKeyParameter privateKey)
		{
			// Only the OID of hashAlg is used; dataHash is wrapped as given, so its length should
			// equal that digest's output size. Nothing here hashes it again.
			if (!privateKey.IsPrivate)
				throw new InvalidKeyException("Signing requires private key.");

			// Resetting hashAlg has no effect on the output, because no data is fed into it here.
			hashAlg.Reset();
			var encoding = new Pkcs1Encoding(new RsaBlindedEngine());
			encoding.Init(true, privateKey);

			var oid = GetOidFromDigest(hashAlg);
			// Builds the PKCS#1 v1.5 DigestInfo with explicit NULL parameters. The padding engine
			// then signs it as a raw block.
			var digestInfo = new DigestInfo(new AlgorithmIdentifier(oid, DerNull.Instance), dataHash);
			var dataHashPkcs1 = digestInfo.GetDerEncoded();

			return encoding.ProcessBlock(dataHashPkcs1, 0, dataHashPkcs1.Length);
		}

		/// <summary>
		/// Verifies the specified data with the specified signature
		/// </summary>
		/// <param name="dataToVerify">The data to verify</param>
		/// <param name="signature">The signature to verify with</param>
		/// <param name="hashAlg">The hashing algorithm to use</param>
		/// <param name="publicKey">The public key</param>
		/// <returns>bool</returns>
		private bool RawVerify(byte[] dataToVerify, byte[] signature, IDigest hashAlg, RsaKeyParameters publicKey)
		{
			try
			{
				// Any exception, including a wrong key type or a malformed signature, results in
				// false rather than propagating.
				var signer = new RsaDigestSigner(hashAlg);
				signer.Init(false, publicKey);
				signer.BlockUpdate(dataToVerify, 0, dataToVerify.Length);
				return signer.VerifySignature(signature);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Verifies a given signature on a data hash
		/// </summary>
		/// <param name="dataHash">The data hash that was signed</param>
		/// <param name="signature">The signature</param>
		/// <param name="hashAlg">The hash algorithm that was used</param>
		/// <param name="publicKey">The public key</param>
		/// <returns>bool</returns>
		private bool RawVerifyHash(byte[] dataHash, byte[] signature, IDigest hashAlg, RsaKeyParameters publicKey)
		{
			try
			{
				// This check sits inside the try, so a private key makes the method return false
				// instead of throwing.
				if (publicKey.IsPrivate)
					throw new InvalidKeyException("Verifying requires public key.");

				hashAlg.Reset();
				var encoding = new Pkcs1Encoding(new RsaBlindedEngine());
				encoding.Init(false, publicKey);

				// Decrypts the signature and strips the PKCS#1 type 1 padding. A wrong signature
				// length or bad padding throws here, and the catch below turns that into false.
				var hash = encoding.ProcessBlock(signature, 0, signature.Length);

				var oid = GetOidFromDigest(hashAlg);
				var digestInfo = new DigestInfo(new AlgorithmIdentifier(oid, DerNull.Instance), dataHash);

				var hashDer = digestInfo.GetDerEncoded();

				// Requires an exact byte match with the DER DigestInfo that carries NULL
				// parameters.
				if (hash.Length == hashDer.Length)
				{
					for (var i = 0; i < hash.Length; i++)
					{
						if (hash[i] != hashDer[i])
						{
							return false;
						}
					}
				}
				else if (hash.Length == hashDer.Length - 2) //NET seems to drop NULL in parameter when signing and we need to add it back in 
				{
					// This branch accepts a DigestInfo encoded without the NULL algorithm
					// parameters, which is exactly 2 bytes (05 00) shorter. For SHA-256 the
					// expected encoding is 51 bytes and the NULL-less one is 49, so innerIndex is
					// 49 - 32 - 2 = 15 and innerIndex2 is 51 - 32 - 2 = 17.
					var innerIndex = hash.Length - dataHash.Length - 2;
					var innerIndex2 = hashDer.Length - dataHash.Length - 2;

					// Lowering both SEQUENCE lengths by 2 makes the header bytes of hashDer match
					// the NULL-less form. This assumes single-byte DER lengths, which hold because
					// every supported DigestInfo is shorter than 128 bytes.
					hashDer[1] -= 2;    //fix outer length
					hashDer[3] -= 2;    // fix inner length

					// Compares the OCTET STRING tag, its length byte and the hash itself, which
					// sit at the end of both encodings at different offsets.
					for (var i = 0; i < dataHash.Length + 2; i++)
					{
						if (hash[innerIndex + i] != hashDer[innerIndex2 + i])
						{
							return false;
						}
					}

					// Compares the outer and inner SEQUENCE headers and the OID, which come before
					// the point where the two encodings diverge.
					for (var i = 0; i < innerIndex; i++)
					{
						if (hash[i] != hashDer[i])
						{
							return false;
						}
					}
				}
				else
					return false;


				return true;

			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
