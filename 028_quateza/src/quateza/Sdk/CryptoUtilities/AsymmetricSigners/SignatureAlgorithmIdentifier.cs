namespace quateza.Sdk.CryptoUtilities.AsymmetricSigners
{
	/// <summary>
	/// Holds OID strings for signature and key algorithms and maps them to and from the
	/// SignatureAlgorithm enum and the digest OIDs in Digest. All comparisons are exact,
	/// case-sensitive matches on the dotted string.
	/// </summary>
	public class SignatureAlgorithmIdentifier
	{
		public const string Rsa = "1.2.840.113549.1.1.1";
		public const string RsaSha1 = "1.2.840.113549.1.1.5";
		public const string RsaSha224 = "1.2.840.113549.1.1.14";
		public const string RsaSha256 = "1.2.840.113549.1.1.11";
		public const string RsaSha384 = "1.2.840.113549.1.1.12";
		public const string RsaSha512 = "1.2.840.113549.1.1.13";
		public const string RsaMd5 = "1.2.840.113549.1.1.4";
		public const string RsaMd4 = "1.2.840.113549.1.1.3";
		public const string RsaMd2 = "1.2.840.113549.1.1.2";

		#region Enumeration

		/// <summary>
		/// Members have no explicit values, so each number follows declaration order. Inserting or
		/// reordering members changes the stored value of every later member.
		/// </summary>
		public enum SignatureAlgorithm
		{
			/// <summary>
			/// The RsaWithSha1
			/// </summary>
			RsaWithSha1,
			/// <summary>
			/// The RsaWithSha160
			/// </summary>
			RsaWithSha1_160,
			/// <summary>
			/// The RsaWithSha224
			/// </summary>
			RsaWithSha224,
			/// <summary>
			/// The RsaWithSha256
			/// </summary>
			RsaWithSha256,
			/// <summary>
			/// The RsaWithSha384
			/// </summary>
			RsaWithSha384,
			/// <summary>
			/// The RsaWithSha512
			/// </summary>
			RsaWithSha512,
			/// <summary>
			/// The RsaWithMd2
			/// </summary>
			RsaWithMd2,
			/// <summary>
			/// The RsaWithMd4
			/// </summary>
			RsaWithMd4,
			/// <summary>
			/// The RsaWithMd5
			/// </summary>
			RsaWithMd5,
			/// <summary>
			/// The RsaWithRipeMd160
			/// </summary>
			RsaWithRipeMd160,
			/// <summary>
			/// The DsaWithSha1
			/// </summary>
			DsaWithSha1,
			/// <summary>
			/// The EcdsaWithSha1
			/// </summary>
			EcdsaWithSha1,
			/// <summary>
			/// The EcdsaWithRipeMd160
			/// </summary>
			EcdsaWithRipeMd160
		}

		#endregion

		/// <summary>
		/// Returns the digest OID that a signature algorithm hashes with. DsaWithSha1 and
		/// EcdsaWithSha1 give the same result as RsaWithSha1, so the mapping cannot be reversed to
		/// a single signature algorithm.
		/// </summary>
		public static string GetDigest(SignatureAlgorithmIdentifier.SignatureAlgorithm signatureAlgorithm)
		{
			string digestName;

			switch (signatureAlgorithm)
			{
				case SignatureAlgorithm.RsaWithSha1:
					digestName = global::quateza.Sdk.CryptoUtilities.Digests.Digest.Sha1;
					break;
				case SignatureAlgorithm.RsaWithSha1_160:
					// RsaWithSha1_160 has an OID in MapSignatureAlgorithmToOid but no digest here,
					// so callers get ArgumentException instead of a name.
					throw new System.ArgumentException("Sha160 digest algorithm is not supported.");
				case SignatureAlgorithm.RsaWithSha224:
					digestName = global::quateza.Sdk.CryptoUtilities.Digests.Digest.Sha224;
					break;
				case SignatureAlgorithm.RsaWithSha256:
					digestName = global::quateza.Sdk.CryptoUtilities.Digests.Digest.Sha256;
					break;
				case SignatureAlgorithm.RsaWithSha384:
					digestName = global::quateza.Sdk.CryptoUtilities.Digests.Digest.Sha384;
					break;
				case SignatureAlgorithm.RsaWithSha512:
					digestName = global::quateza.Sdk.CryptoUtilities.Digests.Digest.Sha512;
					break;
				case SignatureAlgorithm.RsaWithMd2:
					digestName = global::quateza.Sdk.CryptoUtilities.Digests.Digest.Md2;
					break;
				case SignatureAlgorithm.RsaWithMd4:
					digestName = global::quateza.Sdk.CryptoUtilities.Digests.Digest.Md4;
					break;
				case SignatureAlgorithm.RsaWithMd5:
					digestName = global::quateza.Sdk.CryptoUtilities.Digests.Digest.Md5;
					break;
				case SignatureAlgorithm.RsaWithRipeMd160:
					digestName = global::quateza.Sdk.CryptoUtilities.Digests.Digest.RipeMd160;
					break;

				case SignatureAlgorithm.DsaWithSha1:
					digestName = global::quateza.Sdk.CryptoUtilities.Digests.Digest.Sha1;
					break;
				case SignatureAlgorithm.EcdsaWithSha1:
					digestName = global::quateza.Sdk.CryptoUtilities.Digests.Digest.Sha1;
					break;
				case SignatureAlgorithm.EcdsaWithRipeMd160:
					digestName = global::quateza.Sdk.CryptoUtilities.Digests.Digest.RipeMd160;
					break;
				// Only reached for integers cast to the enum outside its declared members.
				default:
					throw new System.ArgumentOutOfRangeException("Unknown digest algorithm.");
			}
			return digestName;
		}

		/// <summary>
		/// Mapype PKCS1RsaV15SignatureAlgorithm Oid to PKCS3 RSA signature name.
		/// </summary>
		public static string MapOidToSignatureAlgorithmName(string oid)
		{
			// Only the bare RSA and ECDSA key OIDs are accepted, and each maps to its SHA-1
			// signature OID; for example, Rsa gives RsaSha1. A null oid matches no case and also
			// throws.
			switch (oid)
			{
				case Rsa:
				{
					return RsaSha1;
				}
				case Ecdsa:
				{
					return EcdsaSha1;
				}
				default:
				{
					throw new System.ArgumentException("Signature Algorithm with OID: " + oid);
				}
			}
		}

		/// <summary>
		/// Maps hash algorithm and signature algorithm to a signature algorithm OID if supported.
		/// </summary>
		/// <param name="hashAlgorithmOid">Hash algorithm OID.</param>
		/// <param name="signatureAlgorithmOid">Signature algorithm OID.</param>
		/// <returns>The signature algorithm identifier.</returns>
		/// <exception cref="System.ArgumentException">The algorithm identifiers are not supported.</exception>
		public static string MapSignatureAndHashToOid(string hashAlgorithmOid, string signatureAlgorithmOid)
		{
			// Both OIDs are required. This check also keeps the Equals calls below from running on
			// null.
			if (string.IsNullOrEmpty(hashAlgorithmOid) || string.IsNullOrEmpty(signatureAlgorithmOid))
			{
				throw new System.ArgumentException("Non valid sig alg oid or no digest algorithm oid supplied.");
			}

			// The first argument is a digest OID from Digest and the second a key algorithm OID;
			// for example, Sha256 with Rsa gives RsaSha256. Any pair not listed below, such as Md2
			// with Rsa, reaches the exception at the end.
			if (signatureAlgorithmOid.Equals(Rsa))
			{
				switch (hashAlgorithmOid)
				{
					case Digests.Digest.RipeMd160:
						return RsaRipeMD160;
					case Digests.Digest.Md4:
						return RsaMd4;
					case Digests.Digest.Md5:
						return RsaMd5;
					case Digests.Digest.Sha1:
						return RsaSha1;
					case Digests.Digest.Sha224:
						return RsaSha224;
					case Digests.Digest.Sha256:
						return RsaSha256;
					case Digests.Digest.Sha384:
						return RsaSha384;
					case Digests.Digest.Sha512:
						return RsaSha512;

				}
			}
			else if (signatureAlgorithmOid.Equals(Dsa))
			{
				// DSA pairs only with SHA-1.
				switch (hashAlgorithmOid)
				{
					case Digests.Digest.Sha1:
						return DsaSha1;
				}
			}
			else if (signatureAlgorithmOid.Equals(Ecdsa))
			{
				// ECDSA pairs only with SHA-1 and RipeMd160.
				switch (hashAlgorithmOid)
				{
					case Digests.Digest.Sha1:
						return EcdsaSha1;
					case Digests.Digest.RipeMd160:
						return EcdsaRipeMd160;
				}
			}

			// We got some unknown Hash Oid or Signature Oid. Throw exception.
			throw new System.ArgumentException("Unknown signature Oid (" + signatureAlgorithmOid + ") or hash Oid (" + hashAlgorithmOid + ")." );
		}

		/// <summary>
		/// Maps signature algorithm identifier to OID.
		/// </summary>
		/// <param name="oid">OID.</param>
		/// <exception cref="System.ArgumentNullException">If supplied OID is null.</exception>
		/// <exception cref="System.ArgumentException">If OID can not be associated with a SignatureAlgorithm enumeration.</exception>
		public static SignatureAlgorithmIdentifier.SignatureAlgorithm mapOidToSignatureAlgorithm(string oid)
		{
			// The null check must come first because every later branch calls Equals on oid.
			if (oid == null)
			{
				throw new System.ArgumentNullException("oid", "Oid can't be null.");
			}
			else if (oid.Equals(RsaMd2))
			{
				return SignatureAlgorithm.RsaWithMd2;
			}
			else if (oid.Equals(RsaMd4))
			{
				return SignatureAlgorithm.RsaWithMd4;
			}
			else if (oid.Equals(RsaMd5))
			{
				return SignatureAlgorithm.RsaWithMd5;
			}
			else if (oid.Equals(RsaRipeMD160))
			{
				return SignatureAlgorithm.RsaWithRipeMd160;
			}
			else if (oid.Equals(RsaSha1))
			{
				return SignatureAlgorithm.RsaWithSha1;
			}
			else if (oid.Equals(RsaSha1_160))
			{
				return SignatureAlgorithm.RsaWithSha1_160;
			}
			else if (oid.Equals(RsaSha224))
			{
				return SignatureAlgorithm.RsaWithSha224;
			}
			else if (oid.Equals(RsaSha256))
			{
				return SignatureAlgorithm.RsaWithSha256;
			}
			else if (oid.Equals(RsaSha384))
			{
				return SignatureAlgorithm.RsaWithSha384;
			}
			else if (oid.Equals(RsaSha512))
			{
				return SignatureAlgorithm.RsaWithSha512;
			}
			else if (oid.Equals(DsaSha1_alt) || oid.Equals(DsaSha1))
			{
				// Two OIDs map to DsaWithSha1, but MapSignatureAlgorithmToOid returns only
				// DsaSha1, so a round trip turns DsaSha1_alt into DsaSha1.
				return SignatureAlgorithm.DsaWithSha1;
			}
			else if (oid.Equals(EcdsaSha1))
			{
				return SignatureAlgorithm.EcdsaWithSha1;
			}
			else if (oid.Equals(EcdsaRipeMd160))
			{
				return SignatureAlgorithm.EcdsaWithRipeMd160;
			}
			else
			{
				throw new System.ArgumentException("Unknown signature algorithm oid: " + oid);
			}
		}

		/// <summary>
		/// Maps signature algorithm enumeration representation to certificate standard OID.
		/// </summary>
		/// <param name="sigAlg">Signature algorithm identifier.</param>
		/// <returns>OID.</returns>
		/// <exception cref="System.ArgumentException">If supplied algorithm has no OID.</exception>
		public static string MapSignatureAlgorithmToOid(SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg)
		{
			// Inverse of mapOidToSignatureAlgorithm. Every declared member has an OID here, so the
			// final else is reached only for values cast from outside the enum.
			if (sigAlg == SignatureAlgorithm.RsaWithMd2)
			{
				return RsaMd2;
			}
			else if (sigAlg == SignatureAlgorithm.RsaWithMd4)
			{
				return RsaMd4;
			}
			else if (sigAlg == SignatureAlgorithm.RsaWithMd5)
			{
				return RsaMd5;
			}
			else if (sigAlg == SignatureAlgorithm.RsaWithRipeMd160)
			{
				return RsaRipeMD160;
			}
			else if (sigAlg == SignatureAlgorithm.RsaWithSha1)
			{
				return RsaSha1;
			}
			else if (sigAlg == SignatureAlgorithm.RsaWithSha1_160)
			{
				return RsaSha1_160;
			}
			else if (sigAlg == SignatureAlgorithm.RsaWithSha224)
			{
				return RsaSha224;
			}
			else if (sigAlg == SignatureAlgorithm.RsaWithSha256)
			{
				return RsaSha256;
			}
			else if (sigAlg == SignatureAlgorithm.RsaWithSha384)
			{
				return RsaSha384;
			}
			else if (sigAlg == SignatureAlgorithm.RsaWithSha512)
			{
				return RsaSha512;
			}
			else if (sigAlg == SignatureAlgorithm.DsaWithSha1)
			{
				return DsaSha1;
			}
			else if (sigAlg == SignatureAlgorithm.EcdsaWithSha1)
			{
				return EcdsaSha1;
			}
			else if (sigAlg == SignatureAlgorithm.EcdsaWithRipeMd160)
			{
				return EcdsaRipeMd160;
			}
			else
			{
				throw new System.ArgumentException("Unknown signature algorithm oid: " + sigAlg.ToString());
			}
		}

		/// <summary>
		/// The RSA Composite Id.
		/// </summary>
		public const string RsaSha1_160 = "1.3.14.3.2.29";
		/// <summary>
		/// The RipeMd160 identifier on the RSA assignment.
		/// </summary>
		public const string RsaRipeMD160 = "1.3.36.3.3.1.2";
		/// <summary>
		/// The Dsa Composite Id.
		/// </summary>
		public const string Dsa = "1.2.840.10040.4.1";
		/// <summary>
		/// The Dsa Sha 1 OID.
		/// </summary>
		public const string DsaSha1 = "1.2.840.10040.4.3";
		/// <summary>
		/// The Dsa Sha 1 alt OID.
		/// </summary>
		public const string DsaSha1_alt = "1.0.14888.3.0.1";
		/// <summary>
		/// The ECDSA Composite Id.
		/// </summary>
		public const string Ecdsa = "1.2.840.10045.2.1";
		/// <summary>
		/// The ECDSA Sha 1 OID.
		/// </summary>
		public const string EcdsaSha1 = "1.2.840.10045.4.1";
		/// <summary>
		/// The ECDSA RipeMd160 OID.
		/// </summary>
		public const string EcdsaRipeMd160 = "1.3.36.3.3.2.2";
	}
}
