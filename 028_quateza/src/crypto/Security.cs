/*
 * Wraps BouncyCastle primitives in string-in, string-out helpers: every binary value (salt, key,
 * IV, ciphertext, hash, random bytes) crosses the API as Base64, while text is UTF-8. Encrypt and
 * Decrypt both build their cipher through GetCipher, so each side gets Rijndael-CBC with ISO
 * 10126-2 padding and needs the same key and IV strings.
 */
using System.Text;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Encoders;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using KeyParameter = Org.BouncyCastle.Crypto.Parameters.KeyParameter;

namespace crypto
{
	public class Security
	{
		public static string ComputeHash(string text, string salt)
		{
			// compute anti tamper
			var textInByteArray = Encoding.UTF8.GetBytes(text);
			var sha512Digest = new Sha512Digest();
			var generator = new Pkcs5S2ParametersGenerator(sha512Digest);
			// PBKDF2 runs 2048 iterations over the UTF-8 text with the Base64-decoded salt, so the
			// same text and salt always give the same hash.
			generator.Init(textInByteArray, Base64.Decode(salt), 2048);
			// Asks for 512 bits, the SHA-512 digest size (64 bytes × 8), so the Base64 result is
			// 88 characters.
			var antiTamperKeyParameter = (KeyParameter)generator.GenerateDerivedMacParameters(sha512Digest.GetDigestSize() * 8);
			return Base64.ToBase64String(antiTamperKeyParameter.GetKey());
		}

		public static string Decrypt(string cipherText, string key, string iv)
		{
			var delegateCipher = GetCipher(false, key, iv);
			var dectypedBytes = delegateCipher.DoFinal(Base64.Decode(cipherText));
			return Encoding.UTF8.GetString(dectypedBytes, 0, dectypedBytes.Length);
		}

		public static string Encrypt(string plainText, string key, string iv)
		{
			var delegateCipher = GetCipher(true, key, iv);
			return Base64.ToBase64String(delegateCipher.DoFinal(Encoding.UTF8.GetBytes(plainText)));
		}

		public static string GenerateText(int size)
		{
			var keyBytes = new byte[size];
			// size counts raw bytes, not characters: 32 random bytes encode to 44 Base64
			// characters.
			SecureRandom.GetInstance("SHA1PRNG", true).NextBytes(keyBytes);
			return Base64.ToBase64String(keyBytes);
		}

		private static IBufferedCipher GetCipher(bool encrypt, string key, string iv)
		{
			var cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new RijndaelEngine()), new ISO10126d2Padding());
			KeyParameter cipherKey = new KeyParameter(Base64.Decode(key));
			ICipherParameters initKey;
			// A null or empty iv starts the cipher with the bare key and no ParametersWithIV
			// wrapper.
			if (iv != null && iv.Length >= 1)
			{
				var cipherIV = new ParametersWithIV(cipherKey, Base64.Decode(iv));
				initKey = cipherIV;
			}
			else
			{
				var cipherIV = cipherKey;
				initKey = cipherIV;
			}
			cipher.Init(encrypt, initKey);
			return cipher;
		}
	}
}
