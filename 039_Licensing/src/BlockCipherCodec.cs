using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Modes;

/// <summary>
/// Wrapper over BouncyCastle DES in CBC mode with no padding. Each call builds a new cipher, so an
/// instance keeps no state between calls.
/// </summary>
internal sealed class BlockCipherCodec
{

	/// <summary>
	/// Decrypts a DES encrypted byte array. (Encryption mode: CBC / Pad.None)
	/// </summary>
	/// <param name="data">Encrypted data to decrypt.</param>
	/// <param name="key">Key for decryption (Length = 8).</param>
	/// <param name="iv">Initialization vector (Length = 8).</param>
	/// <returns>Decrypted data.</returns>
	public byte[] Decrypt(byte[] data, byte[] key, byte[] iv)
	{
        int length;
		var cipher = new BufferedBlockCipher(new CbcBlockCipher(new DesEngine()));
        byte[] buffer;
        byte[] output;
		var parameters = new ParametersWithIV(new KeyParameter(key), iv);
		
		cipher.Init(false, parameters);
		
		// Without padding, data must be a whole number of 8-byte blocks or DoFinal throws.
		// GetOutputSize is only an upper bound, which is why the result is trimmed below.
		buffer = new byte[cipher.GetOutputSize(data.Length)];
        length = cipher.ProcessBytes(data, 0, data.Length, buffer, 0);
        length += cipher.DoFinal(buffer, length);

        // Resize output to actual size
		output = new byte[length];
		System.Array.Copy(buffer, output, length);
		
		return output;
	}

	/// <summary>
	/// Encrypts a byte array with DES. (Encryption mode: CBC / Pad.None)
	/// </summary>
	/// <param name="data">Data to encrypt.</param>
	/// <param name="key">Key for Encryption (Length = 8).</param>
	/// <param name="iv">Initialization vector (Length = 8).</param>
	/// <returns>Encrypted data.</returns>
	public byte[] Encrypt(byte[] data, byte[] key, byte[] iv)
	{
        int length;
		var cipher = new BufferedBlockCipher(new CbcBlockCipher(new DesEngine()));
        byte[] buffer;
        byte[] output;
		var parameters = new ParametersWithIV(new KeyParameter(key), iv);

		cipher.Init(true, parameters);
		
		// Same rule as Decrypt: input must be a multiple of 8 bytes, and the output has the same
		// length as the input.
		buffer = new byte[cipher.GetOutputSize(data.Length)];
        length = cipher.ProcessBytes(data, 0, data.Length, buffer, 0);
        length += cipher.DoFinal(buffer, length);
		
		// Resize output to actual size
		output = new byte[length];
		System.Array.Copy(buffer, output, length);
		
		return output;
	}
}
