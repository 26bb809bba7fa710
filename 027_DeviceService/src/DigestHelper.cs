/*
 * Maps a digest name to an algorithm by way of its OID, and builds Digest instances from either an
 * algorithm value or a name.
 */
using System;
using quateza.Sdk.Crypto.Utilities.Digests;


internal static class DigestHelper
{
	public static Digest.DigestAlgorithms GetDigestAlgorithm(string stringRepresent)
	{
		Digest.DigestAlgorithms result;
		try
		{
			result = Digest.MapOidToDigestAlgorithm(Digest.MapNameToOid(stringRepresent));
		}
		catch (Exception aInnerException)
		{
			// A failure in either mapping step surfaces as a CodedException with code
			// StringRepresentationUnsupported, keeping the original as the inner exception.
			throw new CodedException("StringRepresentationUnsupported", "Cannot map stringRepresent '" + stringRepresent + "' to a valid DigestAlgorithm.", aInnerException);
		}
		return result;
	}

	public static Digest CreateDigest(Digest.DigestAlgorithms algorithm)
	{
		return new Digest(algorithm);
	}

	public static Digest CreateDigest(string stringRepresent)
	{
		return new Digest(DigestHelper.GetDigestAlgorithm(stringRepresent));
	}
}
