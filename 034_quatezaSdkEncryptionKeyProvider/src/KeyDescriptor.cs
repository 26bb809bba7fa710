/*
 * Holds a named key and encrypts or decrypts byte arrays with AES in CBC mode with PKCS7 padding.
 * Encrypt writes a fresh IV in front of the ciphertext, and Decrypt reads the first 16 bytes back
 * as that IV, so Encrypt output decrypts with the same key. Both check the key first and throw
 * NotImplementedException for any algorithm other than Aes256.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace quateza.Sdk.Encryption.KeyProvider
{
	public class KeyDescriptor
	{
		private string identifier;
		private byte[] key;
		private EncryptionAlgorithms algorithm;

		public KeyDescriptor() { }

		public string Identifier
		{
			get
			{
				return this.identifier;
			}
			set
			{
				this.identifier = value;
			}
		}

		public byte[] Key
		{
			get
			{
				return this.key;
			}
			set
			{
				this.key = value;
			}
		}

		public EncryptionAlgorithms Algorithm
		{
			get
			{
				return this.algorithm;
			}
			set
			{
				this.algorithm = value;
			}
		}

		/// <summary>
		/// Run first by Encrypt and Decrypt, so a missing or zero-length key fails before any
		/// cipher setup.
		/// </summary>
		private void ValidateKey()
		{
			if (this.Key == null)
			{
				throw new ArgumentNullException("Key");
			}

			if (this.Key.Length == 0)
			{
				throw new ArgumentException("Key is empty", "Key");
			}
		}

		public byte[] Decrypt(byte[] encryptedBytes)
		{
			this.ValidateKey();

			if (this.Algorithm == EncryptionAlgorithms.Aes256)
			{
				// Same layout as Encrypt writes: for example, a 48-byte input gives a 16-byte IV
				// and 32 bytes of ciphertext.
				byte[] iv = new byte[16];
				Array.Copy(encryptedBytes, iv, iv.Length);
				var aes = new AesManaged();
				aes.KeySize = 256;
				aes.Mode = CipherMode.CBC;
				aes.Padding = PaddingMode.PKCS7;
				aes.Key = this.Key;
				aes.IV = iv;

				using (ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					// This view starts after the IV, so the IV bytes never reach the decryptor.
					using (MemoryStream memoryStream = new MemoryStream(encryptedBytes, iv.Length, encryptedBytes.Length - iv.Length))
					{
						using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
						{
							using (MemoryStream resultStream = new MemoryStream())
							{
								// Reading to the end lets the stream decrypt the final block and
								// strip its PKCS7 padding.
								cryptoStream.CopyTo(resultStream);
								cryptoStream.Flush();
								return resultStream.ToArray();
							}
						}
					}
				}
			}

			throw new NotImplementedException(string.Format("Encryption algorithm {0} is not implemented", this.Algorithm));
		}

		public byte[] Encrypt(byte[] data)
		{
			this.ValidateKey();

			if (this.Algorithm == EncryptionAlgorithms.Aes256)
			{
				var aes = new AesManaged
				{
					KeySize = 256,
					Mode = CipherMode.CBC,
					Padding = PaddingMode.PKCS7,
					Key = this.Key
				};
				// A new random IV on each call makes the same data encrypt to different bytes each
				// time.
				aes.GenerateIV();

				using (ICryptoTransform encryptor = aes.CreateEncryptor())
				{
					using (MemoryStream encryptedStream = new MemoryStream())
					{
						// The IV is stored unencrypted at the front so Decrypt can recover it.
						encryptedStream.Write(aes.IV, 0, aes.IV.Length);
						using (CryptoStream cryptoStream = new CryptoStream(encryptedStream, encryptor, CryptoStreamMode.Write))
						{
							cryptoStream.Write(data, 0, data.Length);
							// This pads and writes the last block before the buffer is read; for
							// example, 20 bytes of data pad to 32, so the result is 48 bytes.
							cryptoStream.FlushFinalBlock();
							return encryptedStream.ToArray();
						}
					}
				}
			}

			throw new NotImplementedException(string.Format("Encryption algorithm {0} is not implemented", this.Algorithm));
		}
	}
}
