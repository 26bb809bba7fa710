/*
 * Verifies ECDSA signatures against the certificate's public key. VerifyData hashes the input with
 * GetHash, which can be overridden, then passes the hash to VerifyHash, which rebuilds r and s and
 * runs BouncyCastle's verifier.
 */
using System;

using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;

using quateza.Sdk.CryptoUtilities.Digests;

namespace quateza.Sdk.CryptoUtilities.AsymmetricSigners
{
	public class EcdsaSigner : AsymmetricSigner
	{

		public override int GetSignatureSize()
		{
			// FieldSize is in bits, so a 256-bit curve gives 512.
			return ((ECPublicKeyParameters)Certificate.GetPublicKey()).Parameters.Curve.FieldSize * 2;
		}

		public bool VerifyData(byte[] dataToVerify, EcdsaSignatureValues signature, SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg)
		{
			byte[] dataHash = GetHash(sigAlg, dataToVerify);
			return VerifyHash(dataHash, signature);
		}

		public bool VerifyHash(byte[] hashToVerify, EcdsaSignatureValues signature)
		{
			// Sign 1 reads the bytes as an unsigned big-endian magnitude, so a leading high bit
			// never makes r negative.
			var r = new BigInteger(1, signature.ComponentR);
			var s = new BigInteger(1, signature.ComponentS);
			var key = (ECPublicKeyParameters)Certificate.GetPublicKey();
			try
			{
				var ecdsaVerifier = new ECDsaSigner();
				ecdsaVerifier.Init(false, key);
				return ecdsaVerifier.VerifySignature(hashToVerify, r, s);
			}
			catch (Exception)
			{
				// Verifier exceptions count as a failed check, but a failed key cast above still
				// throws.
				return false;
			}
		}

		protected virtual byte[] GetHash(SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg, byte[] data)
		{
			// Other algorithms throw, and VerifyData lets that escape.
			if (sigAlg == SignatureAlgorithmIdentifier.SignatureAlgorithm.EcdsaWithSha1)
			{
				var digest = new Digest(Digest.DigestAlgorithms.Sha1);
				return digest.ComputeHash(data);
			}
			else if (sigAlg == SignatureAlgorithmIdentifier.SignatureAlgorithm.EcdsaWithRipeMd160)
			{
				var digest = new Digest(Digest.DigestAlgorithms.RipeMd160);
				return digest.ComputeHash(data);
			}
			else
			{
				throw new ArgumentException("Unsupported signature algorithm: " + sigAlg.ToString());
			}
		}
	}
}
