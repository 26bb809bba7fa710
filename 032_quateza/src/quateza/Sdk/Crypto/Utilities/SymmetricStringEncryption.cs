using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using quateza.Sdk.Utilities.Extensions;

namespace quateza.Sdk.Crypto.Utilities
{
    /// <summary>
    /// Static helpers that encrypt text to Base64 AES-CBC cipher text. Annotated strings carry a
    /// marker prefix that says how the rest of the string is encoded.
    /// </summary>
    public static class SymmetricStringEncryption
    {
        /// <summary>
        /// Markers are matched case-insensitively when decrypting, so "plain:" and "SEC2:" are also
        /// recognised. Encryption only ever writes Sec2Marker.
        /// </summary>
        public const string PlainMarker = "Plain:";
        public const string Sec2Marker = "Sec2:";

        /// <summary>
        /// Decrypts string that is encrypted with <paramref name="EncryptToAnnotatedString"/> to its plain-text format.
        /// </summary>
        /// <param name="cipherTextWithAnnotation">Encrypted cipher text string</param>
        /// <returns>Unencrypted text string "as is".</returns>
        /// <remarks>
        /// This function is the inverse of <paramref name="EncryptToAnnotatedString"/>.
        /// The main difference is that this method allows to compare plain-text, SEC2 and AES encoded strings.
        /// Strings that are not annotated are "passed-through" unchanged.
        /// </remarks>
        public static string DecryptFromAnnotatedString(string cipherTextWithAnnotation)
        {
            // do not handle nulls
            if (string.IsNullOrEmpty(cipherTextWithAnnotation))
                return string.Empty;

            // find and remove markers
            if (cipherTextWithAnnotation.StartsWith(SymmetricStringEncryption.PlainMarker, StringComparison.InvariantCultureIgnoreCase))
                return cipherTextWithAnnotation.Substring(SymmetricStringEncryption.PlainMarker.Length);
            else if (cipherTextWithAnnotation.StartsWith(SymmetricStringEncryption.Sec2Marker, StringComparison.InvariantCultureIgnoreCase))
                return DecryptSec2Password(cipherTextWithAnnotation.Substring(SymmetricStringEncryption.Sec2Marker.Length));
            else
                return cipherTextWithAnnotation;
        }

        /// <summary>
        /// Encrypts string using SEC2 algorithm.
        /// </summary>
        /// <param name="plainText">plain-text string</param>
        /// <returns>Encrypted cipher text</returns>
        /// <remarks>
        /// This function is the inverse of <paramref name="DecryptFromAnnotatedString"/>.
        /// The main difference is that this method allows to compare plain-text, SEC2 and AES encoded strings.
        /// </remarks>
        public static string EncryptToAnnotatedString(string plainText)
        {
            // Empty input gives empty output with no marker. Decrypting empty also gives empty, so
            // the round trip holds for empty strings.
            if (string.IsNullOrEmpty(plainText))
                return string.Empty;

            // The result is the marker followed by Base64 cipher text, e.g. "Sec2:" plus a 24- or
            // 44-character Base64 body.
            return SymmetricStringEncryption.Sec2Marker + SymmetricStringEncryption.EncryptSec2Password(plainText);
        }

        /// <summary>
        /// String encryption function with parameters that match exactly those of the file-based encryption.
        /// </summary>
        /// <param name="plainText">Original text string value.</param>
        /// <param name="passPhrase">String used to generate password. The same password is used for encryption and decryption.</param>
        /// <param name="saltValue">String used to derive key from string. Any string could be used. Note that the same key is generated for same strings.</param>
        /// <param name="passwordIterations">Number of iterations used to generate password.</param>
        /// <param name="initVector">Initialization vector (or IV). This value is required to encrypt the first block of plaintext data.</param>
        /// <param name="keySize">Encryption key size. Valid values are 128, 192, and 256.</param>
        /// <returns>
        /// Encrypted string value.
        /// </returns>
        public static string Encrypt(string plainText,
                                     string passPhrase,
                                     string saltValue,
                                     int passwordIterations,
                                     string initVector,
                                     int keySize)
        {
            // This default hash name must stay the same as the one in the matching Decrypt
            // overload, or the derived keys will differ.
            return Encrypt(plainText, passPhrase, saltValue, "SHA1", passwordIterations, initVector, keySize);
        }

        /// <summary>
        /// String encryption function with parameters that match exactly those of the file-based encryption.
        /// </summary>
        /// <param name="plainText">Original text string value.</param>
        /// <param name="passPhrase">String used to generate password. The same password is used for encryption and decryption.</param>
        /// <param name="saltValue">String used to derive key from string. Any string could be used. Note that the same key is generated for same strings.</param>
        /// <param name="hashAlgorithm">Hash Algorithm to use (SHA1 or MD5)</param>
        /// <param name="passwordIterations">Number of iterations used to generate password.</param>
        /// <param name="initVector">Initialization vector (or IV). This value is required to encrypt the first block of plaintext data.</param>
        /// <param name="keySize">Encryption key size. Valid values are 128, 192, and 256.</param>
        /// <returns>
        /// Encrypted string value.
        /// </returns>
        public static string Encrypt(string plainText,
                                     string passPhrase,
                                     string saltValue,
                                     string hashAlgorithm,
                                     int passwordIterations,
                                     string initVector,
                                     int keySize)
        {
            // Only this overload short-circuits on empty text. The key-based overloads below still
            // produce one full padding block for "".
            if (string.IsNullOrEmpty(plainText))
                return string.Empty;

            // The salt is taken as ASCII, so non-ASCII characters become '?' and salts that differ
            // only in those characters give the same key.
            var saltValueBytes = Encoding.ASCII.GetBytes(saltValue);
            var baseKey = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);
            // keySize is in bits, e.g. 256 becomes a 32-byte key (AES-256). A size that is not 16,
            // 24 or 32 bytes makes CreateEncryptor throw.
            var keyBytes = baseKey.GetBytes(keySize / 8);

            // Key derivation here must stay step-for-step the same as in the pass-phrase Decrypt
            // overload.
            return Encrypt(plainText, initVector, keyBytes);
        }

        /// <summary>
        /// Sym encryption function. Encrypt string using specified key.
        /// </summary>
        /// <param name="plainText">Text that will be encrypted</param>
        /// <param name="initVector">Initilization vector</param>
        /// <param name="keyString">Key used for encryption. Key length defines key strength</param>
        /// <returns>Encrypted String</returns>
        public static string Encrypt(string plainText,
                                     string initVector,
                                     string keyString)
        {
            // Each ASCII character becomes one key byte, so the string must be 16, 24 or 32
            // characters long.
            var keyBytes = Encoding.ASCII.GetBytes(keyString);

            return Encrypt(plainText, initVector, keyBytes);
        }

        /// <summary>
        /// Sym encryption function. Encrypt string using specified key bytes.
        /// </summary>
        /// <param name="plainText">Text that will be encrypted</param>
        /// <param name="initVector">Initilization vector</param>
        /// <param name="keyBytes">Bytes of Key used for encryption. Key length defines key strength</param>
        /// <returns>Encrypted String</returns>
        public static string Encrypt(string plainText,
                                     string initVector,
                                     byte[] keyBytes)
        {
            // The IV must come to 16 bytes (the AES block size), i.e. 16 ASCII characters.
            var initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            // UTF-8 here must match the UTF-8 decoding in Decrypt.
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            using (var symmetricKey = new AesManaged())
            {
                // Padding is left at the default PKCS7, so output always grows to the next whole
                // block. For example, 5 bytes become 16 and 16 bytes become 32.
                symmetricKey.Mode = CipherMode.CBC;

                var encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);

                using (var memStream = new MemoryStream())
                {
                    var cryptoStream = new CryptoStream(memStream,
                                                        encryptor,
                                                        CryptoStreamMode.Write);
                    cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                    // This writes the padded final block. Without it the last block would be
                    // missing from memStream.
                    cryptoStream.FlushFinalBlock();

                    // The bytes are taken before the streams are closed.
                    var cipherTextBytes = memStream.ToArray();
                    memStream.Close();
                    cryptoStream.Close();

                    // Base64 gives 4 characters per 3 bytes, e.g. 32 cipher bytes become 44
                    // characters.
                    var cipherText = Convert.ToBase64String(cipherTextBytes);
                    return cipherText;
                }
            }
        }

        /// <summary>
        /// String decryption function with parameters that match exactly those of the file-based encryption.
        /// </summary>
        /// <param name="cipherText">Base64-formatted encrypted value.</param>
        /// <param name="passPhrase">String used to generate password. The same password is used for encryption and decryption.</param>
        /// <param name="saltValue">String used to derive key from string. Any string could be used. Note that the same key is generated for same strings.</param>
        /// <param name="passwordIterations">Number of iterations used to generate password.</param>
        /// <param name="initVector">Initialization vector (or IV). This value is required to encrypt the first block of plaintext data.</param>
        /// <param name="keySize">Encryption key size. Valid values are 128, 192, and 256.</param>
        /// <returns>Decrypted string value.</returns>
        public static string Decrypt(string cipherText,
                                     string passPhrase,
                                     string saltValue,
                                     int passwordIterations,
                                     string initVector,
                                     int keySize)
        {
            // This must use the same hash name as the matching Encrypt overload.
            return Decrypt(cipherText, passPhrase, saltValue, "SHA1", passwordIterations, initVector, keySize);
        }

        /// <summary>
        /// String decryption function with parameters that match exactly those of the file-based encryption.
        /// </summary>
        /// <param name="cipherText">Base64-formatted encrypted value.</param>
        /// <param name="passPhrase">String used to generate password. The same password is used for encryption and decryption.</param>
        /// <param name="saltValue">String used to derive key from string. Any string could be used. Note that the same key is generated for same strings.</param>
        /// <param name="hashAlgorithm">Hash Algorithm to use (SHA1 or MD5)</param>
        /// <param name="passwordIterations">Number of iterations used to generate password.</param>
        /// <param name="initVector">Initialization vector (or IV). This value is required to encrypt the first block of plaintext data.</param>
        /// <param name="keySize">Encryption key size. Valid values are 128, 192, and 256.</param>
        /// <returns>Decrypted string value.</returns>
        public static string Decrypt(string cipherText,
                                     string passPhrase,
                                     string saltValue,
                                     string hashAlgorithm,
                                     int passwordIterations,
                                     string initVector,
                                     int keySize)
        {
            if (string.IsNullOrEmpty(cipherText))
                return string.Empty;

            var saltValueBytes = Encoding.ASCII.GetBytes(saltValue);
            var baseKey = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);
            var keyBytes = baseKey.GetBytes(keySize / 8);

            // Here the key comes before the IV, while Encrypt takes the IV first. Both arguments
            // are accepted either way round only where their types differ.
            return Decrypt(cipherText, keyBytes, initVector);
        }

        /// <summary>
        /// Sym decryption function. Decrypt string using specified key.
        /// </summary>
        /// <param name="cipherText">Sym encrypted string</param>
        /// <param name="initVector">Initilization vector</param>
        /// <param name="keyString">Key used for encryption. Key length defines key strength</param>
        /// <returns>Decrypted text</returns>
        public static string Decrypt(string cipherText,
                                     string initVector,
                                     string keyString)
        {
            var keyBytes = Encoding.ASCII.GetBytes(keyString);

            return Decrypt(cipherText, keyBytes, initVector);
        }

        /// <summary>
        /// Sym decryption function. Decrypt string using specified key bytes.
        /// </summary>
        /// <param name="cipherText">Sym encrypted string</param>
        /// <param name="keyBytes">Bytes of Key used for encryption. Key length defines key strength</param>
        /// <param name="initVector">Initilization vector</param>
        /// <returns>Decrypted text</returns>
        public static string Decrypt(string cipherText,
                                     byte[] keyBytes,
                                     string initVector)
        {
            // Empty cipher text gives empty text. A null IV or key is not checked here.
            if (string.IsNullOrEmpty(cipherText))
                return string.Empty;

            var initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            // Input that is not valid Base64 throws FormatException. This also applies to a
            // malformed "Sec2:" value passed through DecryptFromAnnotatedString.
            var cipherTextBytes = Convert.FromBase64String(cipherText);
            using (var symmetricKey = new AesManaged())
            {
                symmetricKey.Mode = CipherMode.CBC;

                var decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);

                using (var memStream = new MemoryStream(cipherTextBytes))
                {
                    var cryptoStream = new CryptoStream(memStream,
                                                        decryptor,
                                                        CryptoStreamMode.Read);

                    // Padding removal only shrinks the data, so a buffer the size of the cipher
                    // text is always large enough.
                    var plainTextBytes = new byte[cipherTextBytes.Length];
                    // Only the returned count of bytes is decoded below. The rest of the buffer is
                    // unused.
                    var decryptedByteCount = cryptoStream.NetCompatibleRead(ref plainTextBytes, 0);
                    memStream.Close();
                    cryptoStream.Close();

                    var plainText = Encoding.UTF8.GetString(plainTextBytes,
                                                            0,
                                                            decryptedByteCount);
                    return plainText;
                }
            }
        }

        /// <summary>
        /// Decrypts string that is encrypted using SEC2 method to its plain-text format.
        /// </summary>
        /// <param name="cipherText">Encrypted cipher text string</param>
        /// <returns>
        /// Unencrypted text string "as is".
        /// </returns>
        public static string DecryptSec2Password(string cipherText)
        {
            // These arguments must stay identical to those in EncryptSec2Password, or stored Sec2
            // values can no longer be decrypted.
            return SymmetricStringEncryption.Decrypt(cipherText, "gFtReVhvedsrz5t7", "6cUfuyvVCP4bdecq", 2, "DxBh3EJ2WBbkKe4T", 256);
        }

        /// <summary>
        /// Encrypts string using SEC2 algorithm.
        /// </summary>
        /// <param name="plainText">plain-text string</param>
        /// <returns>Encrypted cipher text</returns>
        public static string EncryptSec2Password(string plainText)
        {
            // These must match DecryptSec2Password exactly. keySize 256 gives a 32-byte key, and
            // the IV string is 16 ASCII characters.
            return SymmetricStringEncryption.Encrypt(plainText, "gFtReVhvedsrz5t7", "6cUfuyvVCP4bdecq", 2, "DxBh3EJ2WBbkKe4T", 256);
        }
    }
}
