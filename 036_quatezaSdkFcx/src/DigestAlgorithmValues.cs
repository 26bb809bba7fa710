namespace quateza.Sdk.Fcx
{
	/// <summary>
	/// Digest algorithm names of the FCX wrapper, in lower case as requested names are compared.
	/// </summary>
	public static class DigestAlgorithmValues
	{
		public const string SHA1 = "sha1";
		public const string SHA256 = "sha-256";
		public const string SHA512 = "sha-512";
	}
}
