using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Paddings;

namespace quateza.Sdk.CryptoUtilities.SymmetricSigners
{
	/// <summary>
	/// Base symmetric signer class. Provides basic functionality for encryption and decryption. Inheriting
	/// classes must at least specify a key object and a block cipher. 
	/// </summary>
	public abstract class SymmetricSigner
	{
		/// <summary>
		/// Per-call state: Init sets these fields and Execute reads them, so calls on one instance
		/// must not overlap.
		/// </summary>
		private byte[] data;
		private PaddedBufferedBlockCipher pbbcipher;

		/// <summary>
		/// Concrete implementation must provide the block cipher to be used, i.e to do the encryption.
		/// </summary>
		/// <returns>Block cipher algorithm to apply.</returns>
		public abstract IBlockCipher GetBlockCipher();

		/// <summary>
		/// Concrete implementation must provide the parameters, i.e currently the key data.
		/// </summary>
		public abstract ICipherParameters GetCipherParameters();
		
		/// <summary>
		/// Decrypts the given encrypted data with the block cipher chosen.
		/// </summary>
		/// <param name="encryptedDataToDecrypt">The encrypted data.</param>
		/// <returns>Array of bytes representing the decrypted data. </returns>
		public byte[] Decrypt(byte[] encryptedDataToDecrypt)
		{
			this.Init(false, encryptedDataToDecrypt);
			return this.Execute();
		}

		/// <summary>
		/// Encrypts the given data with the previousle defined block cipher.
		/// </summary>
		/// <param name="dataToEncrypt">Data to encrypt.</param>
		/// <returns>Array of bytes representing encrypted data.</returns>
		public byte[] Encrypt(byte[] dataToEncrypt)
		{
			this.Init(true, dataToEncrypt);
			return this.Execute();
		}

		/// <summary>
		/// Executes encryption or decryption depending on textual data supplied.
		/// </summary>
		/// <returns>The result of the operation.</returns>
		protected virtual byte[] Execute()
		{
			// GetOutputSize is an upper bound. With 16-byte blocks, encrypting 20 bytes gives 32.
			// Decrypting those 32 yields 20 once the padding is stripped, and the array is trimmed
			// to that length.
			int size = pbbcipher.GetOutputSize(data.Length);
			byte[] output = new byte[size];
			int processed = pbbcipher.ProcessBytes(data,0,data.Length,output,0);
			processed += pbbcipher.DoFinal(output,processed);
			// It is possible that some blocks were left out.
			if (processed < size)
			{
				byte[] finishedOutput = new byte[processed];
				System.Array.Copy(output,0,finishedOutput,0,processed);
				output = finishedOutput;
			}
			return output;
		}

		/// <summary>
		/// Initializes the cipher.
		/// </summary>
		/// <param name="encrypt">If encryption, true; decryption, false.</param>
		/// <param name="data">Plaintext to encrypt or the encrypted data to decrypt.</param>
		protected virtual void Init(bool encrypt, byte[] data)
		{
			IBlockCipher cipher = GetBlockCipher();
			// A fresh cipher is built on every call, so no state carries over between operations.
			// Without a padding argument, the wrapper uses PKCS#7 padding.
			this.pbbcipher = new PaddedBufferedBlockCipher(cipher);
			pbbcipher.Init(encrypt, GetCipherParameters());
			this.data = data;
		}
	}
}
