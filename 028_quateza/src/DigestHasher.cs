/*
 * Wraps a .NET HashAlgorithm chosen from a DigestAlgorithms value. It can hash one array directly,
 * or collect slices through Update and hash everything collected when ComputeBufferedHash is
 * called. AlgToHash maps each enum value to a provider, or to null when none is mapped.
 * IsDigestSupported turns that null, or any exception raised while creating the provider, into
 * false.
 */
using System.Security.Cryptography;
using quateza.Sdk;
using quateza.Sdk.CryptoUtilities.Digests.Digest;

internal sealed class DigestHasher : DigestEngine
{
	/// <summary>
	/// Every byte passed to Update so far, in call order. It is null until the first Update and is
	/// never cleared.
	/// </summary>
	private byte[] m_Buffer;
	private HashAlgorithm m_Alg;

	/// <summary>
	/// For values AlgToHash leaves unmapped, m_Alg stays null, so callers check IsDigestSupported
	/// before hashing.
	/// </summary>
	public DigestHasher(DigestAlgorithms alg)
	{
		SetHashAlgorithm(AlgToHash(alg));
	}

	internal HashAlgorithm GetHashAlgorithm()
	{
		return m_Alg;
	}

	private void SetHashAlgorithm(HashAlgorithm value)
	{
		m_Alg = value;
	}

	public byte[] ComputeBufferHash(byte[] value)
	{
		return GetHashAlgorithm().ComputeHash(value);
	}

	/// <summary>
	/// Grows the buffer by allocating old length plus count and copying both parts. For example, 10
	/// buffered bytes plus a count of 4 give a new 14-byte array with the new bytes at offset 10.
	/// </summary>
	public void Update(byte[] array, int offset, int count)
	{
		byte[] buffer = new byte[m_Buffer == null ? count : m_Buffer.Length + count];
		int dstOffset = 0;
		if (m_Buffer != null)
		{
			System.Array.Copy(m_Buffer, buffer, m_Buffer.Length);
			dstOffset = m_Buffer.Length;
		}
		System.Array.Copy(array, offset, buffer, dstOffset, count);
		m_Buffer = buffer;
	}

	/// <summary>
	/// Hashes the whole accumulated buffer, so the result covers every Update since construction.
	/// </summary>
	public byte[] ComputeBufferedHash()
	{
		return ComputeBufferHash(m_Buffer);
	}

	public int GetHashSize()
	{
		// HashSize is in bits, so SHA-256 gives 256 / 8 = 32 bytes.
		return GetHashAlgorithm().HashSize / 8;
	}

	#region helper

	/// <summary>
	/// Each call creates a new provider instance. Unmapped or unknown values fall through to the
	/// final null.
	/// </summary>
	private static HashAlgorithm AlgToHash(DigestAlgorithms alg)
	{
		switch (alg)
		{
			case DigestAlgorithms.Md2:
				return null;
			case DigestAlgorithms.Md4:
				return null;
			case DigestAlgorithms.Md5:
				return new MD5CryptoServiceProvider();
			case DigestAlgorithms.RipeMd160:
				return new RIPEMD160Managed();
			case DigestAlgorithms.Sha1:
				return new SHA1Cng();
			case DigestAlgorithms.Sha224:
				return null;
			case DigestAlgorithms.Sha256:
				return new SHA256Cng();
			case DigestAlgorithms.Sha384:
				return new SHA384Cng();
			case DigestAlgorithms.Sha512:
				return new SHA512Cng();
		}
		return null;
	}

	public static bool IsDigestSupported(DigestAlgorithms alg)
	{
		try
		{
			return AlgToHash(alg) != null;
		}
		catch (System.Exception ex)
		{
			string s = "Digest algorithm " + System.Enum.GetName(typeof(DigestAlgorithms), alg) + 
			           " not implemented or is unknown. Reason: ";
			SdkLogging.Log(s, ex);
			return false;
		}
	}

	#endregion

}
