using System;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;

/// <summary>
/// Abstaction for arbitrary message digest implemented in Bouncy Castle API
/// </summary>
internal sealed class DigestAdapter : DigestEngine
{
	private IDigest bcDigest;

	/// <summary>
	/// Initializes a hash function which is chosen from the specified enumerator.
	/// </summary>
	/// <param name="algorithm">message digest (hash function) to use</param>
	/// <exception cref="ArgumentException">if the supplied message digest is not support by Bouncy Castle API</exception>
	public DigestAdapter(quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms algorithm)
	{
		SetDigest(GetDigestImplementation(algorithm));
	}

	/// <summary>
	/// Inicializuje hash funkci ktera je vybrana z navratoveho retezce tridy Oid
	/// </summary>
	/// <param name="oid">OID funkce, kterou budeme hashovat</param>
	/// <exception cref="ArgumentException">pokud je algoritmus nezavedeny</exception>
	public DigestAdapter(string oid)
	{
		// An OID unknown to the mapping fails there, before a digest is chosen.
		quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms algorithm = quateza.Sdk.CryptoUtilities.Digests.Digest.MapOidToDigestAlgorithm(oid);
		SetDigest(GetDigestImplementation(algorithm));
	}

	internal IDigest GetDigest()
	{
		return bcDigest;
	}

	private void SetDigest(IDigest value)
	{
		bcDigest = value;
	}
	
	//hashuje data(source)
	public byte[] ComputeHash(byte[] source)
	{
		// Buffer sized to the digest's output, e.g. 32 bytes for SHA-256.
		byte[] foo = new byte[GetHashSize()];
		GetDigest().BlockUpdate(source, 0, source.Length);
		// DoFinal also resets the digest, so the same adapter can hash the next input.
		GetDigest().DoFinal(foo, 0);
		return foo;
	}

	//inBuff, offset, length
	public void Initialize(byte[] value, int valueOffset, int valueLen)
	{
		// Only feeds data; the result comes from Finish, and calls may be chained to hash input in
		// pieces.
		GetDigest().BlockUpdate(value, valueOffset, valueLen);
	}

	//spusteni hashovani
	public byte[] Finish()
	{
		byte[] foo = new byte[GetHashSize()];
		GetDigest().DoFinal(foo, 0);
		return foo;
	}

	//ziskani velikosti hash kodu
	public int GetHashSize()
	{
		return GetDigest().GetDigestSize();
	}

	//vraci odpovidajici funkci bouncy castle
	private IDigest GetDigestImplementation(quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms algorithm)
	{
		// mapuje algoritmus z naseho enumu na BC funkci
		switch (algorithm)
		{
			case quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.Md2:
				return new MD2Digest();
			case quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.Md4:
				return new MD4Digest();
			case quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.Md5:
				return new MD5Digest();
			case quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.RipeMd160:
				return new RipeMD160Digest();
			case quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.Sha1:
				return new Sha1Digest();
			case quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.Sha224:
				return new Sha224Digest();
			case quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.Sha256:
				return new Sha256Digest();
			case quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.Sha384:
				return new Sha384Digest();
			case quateza.Sdk.CryptoUtilities.Digests.Digest.DigestAlgorithms.Sha512:
				return new Sha512Digest();
		}

		// Enum values without a case end here, so adding an algorithm to the enum needs a case
		// above.
		throw new ArgumentException(StringResourceCache.GetCachedString(-1440433446) + algorithm);
	}

}
