using System;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// Encrypts cached resources with AES-256 under a key made for this process. Registered resources
/// live as long as the process, so nothing encrypted here has to be read by another one.
/// </summary>
internal sealed class Encryptor
{
    private readonly byte[] _key = new byte[32];
    private readonly string _keyIdentifier = Guid.NewGuid().ToString("N");

    public Encryptor()
    {
        using (var random = RandomNumberGenerator.Create())
        {
            random.GetBytes(_key);
        }
    }

    public string GetEncryptionKeyIdentifier()
    {
        return _keyIdentifier;
    }

    /// <summary>
    /// The result is the random IV followed by the cipher text.
    /// </summary>
    public byte[] Encrypt(byte[] data, string keyIdentifier)
    {
        using (var aes = CreateAes(keyIdentifier))
        using (var output = new MemoryStream())
        {
            aes.GenerateIV();
            output.Write(aes.IV, 0, aes.IV.Length);
            using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
            {
                crypto.Write(data, 0, data.Length);
            }
            return output.ToArray();
        }
    }

    public byte[] Decrypt(byte[] data, string keyIdentifier)
    {
        using (var aes = CreateAes(keyIdentifier))
        {
            var iv = new byte[aes.BlockSize / 8];
            Array.Copy(data, iv, iv.Length);
            aes.IV = iv;
            using (var decryptor = aes.CreateDecryptor())
            {
                return decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
            }
        }
    }

    private Aes CreateAes(string keyIdentifier)
    {
        if (keyIdentifier != _keyIdentifier)
        {
            throw new CryptographicException("Unknown encryption key '" + keyIdentifier + "'.");
        }
        var aes = Aes.Create();
        aes.Key = _key;
        return aes;
    }
}
