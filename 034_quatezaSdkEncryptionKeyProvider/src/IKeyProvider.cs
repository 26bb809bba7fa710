namespace quateza.Sdk.Encryption.KeyProvider
{
	/// <summary>
	/// The key providers always set Aes256; any other value makes KeyDescriptor throw
	/// NotImplementedException.
	/// </summary>
	public enum EncryptionAlgorithms
	{
		// AES 256, CBC with PKCS7 padding
		Aes256
	}

	/// <summary>
	/// Identifiers from GetLatestVersion can be passed back to GetByIdentifier and IsValid.
	/// </summary>
	public interface IKeyProvider
	{
		/// <summary>
		/// Get encryption key by its name, latest version is returned
		/// </summary>
		KeyDescriptor GetLatestVersion(string name);

		/// <summary>
		/// Get encryption key by its identifier that is generated as key version plus key name
		/// </summary>
		KeyDescriptor GetByIdentifier(string identifier);

		/// <summary>
		/// Check whether provided key identifier is valid (latest)
		/// </summary>
		bool IsValid(string identifier);
	}
}
