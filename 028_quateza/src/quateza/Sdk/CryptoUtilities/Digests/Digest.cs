namespace quateza.Sdk.CryptoUtilities.Digests
{
	/// <summary>
	/// Provides functionality for computing digests.
	/// </summary>
	public class Digest
	{
		/// <summary>
		/// Digest algorithms enumeration representation.
		/// </summary>
		public enum DigestAlgorithms
		{
			/// <summary>
			/// These names are also the strings MapOidToName returns. Renaming a member changes
			/// that output, and MapNameToOid must still accept the new lowercased name for the two
			/// to round-trip.
			/// </summary>
			Md2,
			Md4,
			Md5,
			RipeMd160,
			Sha1,
			Sha224,
			Sha256,
			Sha384,
			Sha512
		}

		/// <summary>
		/// Object id for Message Digest #2
		/// </summary>
		public const string Md2 = "1.2.840.113549.2.2";
		/// <summary>
		/// Object id for Message Digest #4
		/// </summary>
		public const string Md4 = "1.2.840.113549.2.4";
		/// <summary>
		/// Object id for Message Digest #5
		/// </summary>
		public const string Md5 = "1.2.840.113549.2.5";
		/// <summary>
		/// Object id for Ripe MD160
		/// (1.3.36.3.2.1)
		/// </summary>
		public const string RipeMd160 = "1.3.36.3.2.1";
		/// <summary>
		/// Object id for Sha-1.
		/// </summary>
		public const string Sha1 = "1.3.14.3.2.26";
		/// <summary>
		/// Object id for Sha-224.
		/// </summary>
		public const string Sha224 = "2.16.840.1.101.3.4.2.4";
		/// <summary>
		/// Object id for Sha-256.
		/// </summary>
		public const string Sha256 = "2.16.840.1.101.3.4.2.1";
		/// <summary>
		/// Object id for Sha-384.
		/// </summary>
		public const string Sha384 = "2.16.840.1.101.3.4.2.2";
		/// <summary>
		/// Object id for Sha-512.
		/// </summary>
		public const string Sha512 = "2.16.840.1.101.3.4.2.3";

		/// <summary>
		/// Assigned once in the constructor. Every hashing call below delegates to it.
		/// </summary>
		private DigestEngine digest;

		/// <summary>
		/// Creates a new instance of the <see cref="Digest"/> class.
		/// </summary>
		/// <param name="algorithm">Digest algorithm.</param>
		public Digest(DigestAlgorithms algorithm)
		{
			// Algorithms that DigestHasher reports as supported use it, and every other value goes
			// to DigestAdapter. This constructor therefore rejects no DigestAlgorithms value
			// itself.
			if (DigestHasher.IsDigestSupported(algorithm))
			{
				digest = new DigestHasher(algorithm);
			}
			else
			{
				digest = new DigestAdapter(algorithm);
			}
		}

		/// <summary>
		/// Maps a digest algorithm to its OID.
		/// </summary>
		/// <param name="digestAlgorithms">The digest algorithm.</param>
		/// <returns>Digest OID.</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">If the algorithm has no OID.</exception>
		public static string MapDigestAlgorithmToOid(DigestAlgorithms digestAlgorithms)
		{
			switch (digestAlgorithms)
			{
				case DigestAlgorithms.Md2:
					return Md2;
				case DigestAlgorithms.Md4:
					return Md4;
				case DigestAlgorithms.Md5:
					return Md5;
				case DigestAlgorithms.RipeMd160:
					return RipeMd160;
				case DigestAlgorithms.Sha1:
					return Sha1;
				case DigestAlgorithms.Sha224:
					return Sha224;
				case DigestAlgorithms.Sha256:
					return Sha256;
				case DigestAlgorithms.Sha384:
					return Sha384;
				case DigestAlgorithms.Sha512:
					return Sha512;
				// Only reached for integers cast to the enum outside its declared members.
				default:
					throw new System.ArgumentOutOfRangeException("No equivalent digest OID for supplied digest algorithm.");
			}
		}

		/// <summary>
		/// Maps a signaturename to a digest algorithm.
		/// </summary>
		/// <param name="signatureName">Name of the signature.</param>
		/// <returns>Signature OID</returns>
		/// <exception cref="System.ArgumentException">If the supplied string could not be mapped.</exception>
		public static string MapNameToOid(string signatureName)
		{
			// Lowercases the name and drops hyphens and slashes, so "SHA-256" becomes "sha256" and
			// "RIPEMD/160" becomes "ripemd160". Names returned by MapOidToName, such as "Sha256",
			// map back to the same OID.
			string algorithmString = signatureName.ToLower().Replace("-", string.Empty).Replace("/", string.Empty);

			switch (algorithmString)
			{
				case "md2":
					return Md2;
				case "md4":
					return Md4;
				case "md5":
					return Md5;
				case "ripemd160":
					return RipeMd160;
				case "sha1":
					return Sha1;
				case "sha224":
					return Sha224;
				case "sha256":
					return Sha256;
				case "sha384":
					return Sha384;
				case "sha512":
					return Sha512;
				default:
					throw new System.ArgumentException("No OID known for digest name: " + signatureName + ".");
			}
		}

		/// <summary>
		/// Maps an OID to a digest algorithm.
		/// </summary>
		/// <param name="oid">OID.</param>
		/// <returns>Digest algorithm.</returns>
		/// <exception cref="System.ArgumentNullException">If the OID is null or empty.</exception>
		/// <exception cref="System.ArgumentException">If the OID could not be mapped to a digest algorithm.</exception>
		public static DigestAlgorithms MapOidToDigestAlgorithm(string oid)
		{
			// An empty string is rejected the same way as null.
			if (string.IsNullOrEmpty(oid))
				throw new System.ArgumentNullException("Oid can't be null.");

			switch (oid)
			{
				case Md2:
					return DigestAlgorithms.Md2;
				case Md4:
					return DigestAlgorithms.Md4;
				case Md5:
					return DigestAlgorithms.Md5;
				case RipeMd160:
					return DigestAlgorithms.RipeMd160;
				case Sha1:
					return DigestAlgorithms.Sha1;
				case Sha224:
					return DigestAlgorithms.Sha224;
				case Sha256:
					return DigestAlgorithms.Sha256;
				case Sha384:
					return DigestAlgorithms.Sha384;
				case Sha512:
					return DigestAlgorithms.Sha512;
				default:
					throw new System.ArgumentException("Unknown signature algorithm oid: " + oid);
			}
		}

		/// <summary>
		/// Maps a signature algorithm Oid to a signature name.
		/// </summary>
		/// <param name="signatureOid">Signature OID.</param>
		/// <returns>Signature name.</returns>
		/// <exception cref="System.ArgumentException">If the OID could not be mapped to a digest algorithm.</exception>
		public static string MapOidToName(string signatureOid)
		{
			// Returns the enum member name; for example, the Sha384 OID gives "Sha384". A null OID
			// matches no case and throws ArgumentException.
			switch (signatureOid)
			{
				case Md2:
					return System.Enum.GetName(typeof(DigestAlgorithms), DigestAlgorithms.Md2);
				case Md4:
					return System.Enum.GetName(typeof(DigestAlgorithms), DigestAlgorithms.Md4);
				case Md5:
					return System.Enum.GetName(typeof(DigestAlgorithms), DigestAlgorithms.Md5);
				case RipeMd160:
					return System.Enum.GetName(typeof(DigestAlgorithms), DigestAlgorithms.RipeMd160);
				case Sha1:
					return System.Enum.GetName(typeof(DigestAlgorithms), DigestAlgorithms.Sha1);
				case Sha224:
					return System.Enum.GetName(typeof(DigestAlgorithms), DigestAlgorithms.Sha224);
				case Sha256:
					return System.Enum.GetName(typeof(DigestAlgorithms), DigestAlgorithms.Sha256);
				case Sha384:
					return System.Enum.GetName(typeof(DigestAlgorithms), DigestAlgorithms.Sha384);
				case Sha512:
					return System.Enum.GetName(typeof(DigestAlgorithms), DigestAlgorithms.Sha512);
				default:
					throw new System.ArgumentException("Unknown signature algorithm oid: " + signatureOid);
			}
		}

		/// <summary>
		/// Computes a hash for supplied data.
		/// </summary>
		/// <param name="dataToHash">Data to hash.</param>
		/// <returns>Data as hash or if failed the input data.</returns>
		public byte[] ComputeHash(byte[] dataToHash)
		{
			// The result comes from whichever engine the constructor picked.
			return digest.ComputeHash(dataToHash);
		}

		/// <summary>
		/// Add length bytes from data starting at offset to the algorithm.
		/// </summary>
		/// <param name="data">Data to add.</param>
		/// <param name="offset">Data offset.</param>
		/// <param name="length">Length to add.</param>
		public void BlockUpdate(byte[] data, int offset, int length)
		{
			// Data added here accumulates in the engine until DoFinal is called.
			digest.BlockUpdate(data, offset, length);
		}

		/// <summary>
		/// Return the final hash and clear the internal state.
		/// </summary>
		/// <returns>The hash.</returns>
		public byte[] DoFinal()
		{
			return digest.DoFinal();
		}

		/// <summary>
		/// Returns the computed hash size.
		/// </summary>
		/// <returns>Crypt hash size.</returns>
		public int GetHashSize()
		{
			return digest.GetHashSize();
		}
	}
}
