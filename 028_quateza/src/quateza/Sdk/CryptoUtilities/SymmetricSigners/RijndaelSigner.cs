namespace quateza.Sdk.CryptoUtilities.SymmetricSigners
{
	/// <summary>
	/// Provides functionality for encryption and decryption using the <see cref="RijndaelEngine"/> block cipher engine.
	/// </summary>
	public class RijndaelSigner
			: SymmetricSigner
	{
		/// <summary>
		/// Kept by reference. A new KeyParameter is built on each operation, so the array's
		/// contents at call time are what gets used.
		/// </summary>
		private readonly byte[] keyData;

		/// <summary>
		/// Creates a new instance of the <see cref="RijndaelSigner"/> class.
		/// </summary>
		/// <param name="key">The key data.</param>
		public RijndaelSigner(byte[] key)
		{
			keyData = key;
		}

		/// <summary>
		/// Gets the block cipher to be used.
		/// </summary>
		/// <returns>The block cipher.</returns>
		public override Org.BouncyCastle.Crypto.IBlockCipher GetBlockCipher()
		{
			// The parameterless engine uses 128-bit blocks, which fixes the padding and output
			// sizes in SymmetricSigner.
			return new Org.BouncyCastle.Crypto.Engines.RijndaelEngine();
		}

		/// <summary>
		/// Gets cipher parameters. Parameters contain the (symmetric) key to be used.
		/// </summary>
		/// <returns>The Cipher parameters.</returns>
		public override Org.BouncyCastle.Crypto.ICipherParameters GetCipherParameters()
		{
			return new Org.BouncyCastle.Crypto.Parameters.KeyParameter(keyData);
		}
	}
}
