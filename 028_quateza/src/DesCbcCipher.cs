/*
 * Encrypts and decrypts byte arrays with single DES in CBC mode through BouncyCastle, adding no
 * padding. Each call builds a fresh cipher, so calls share no state.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;

internal sealed class DesCbcCipher
{
    public byte[] Encrypt(byte[] inputBytes, byte[] key, byte[] init)
    {
        var cipher = new BufferedBlockCipher(new CbcBlockCipher(new DesEngine()));
        var keySpec = new KeyParameter(key);
        // CBC needs the IV to be 8 bytes, the DES block size, and DES needs an 8-byte key.
        ParametersWithIV keyParameterWithIv = new ParametersWithIV(keySpec, init);
        cipher.Init(true, keyParameterWithIv);
        var buffer = new byte[cipher.GetOutputSize(inputBytes.Length)];
        var length = cipher.ProcessBytes(inputBytes, 0, inputBytes.Length, buffer, 0);
        // DoFinal flushes the buffered last block. Without padding a partial block throws, so
        // input must be a multiple of 8 bytes: 16 bytes in gives 16 bytes out.
        length += cipher.DoFinal(buffer, length);
        var result = new byte[length];
        // The output size is an upper bound, so only the bytes actually written are copied out.
        System.Array.Copy(buffer, result, length);
        return result;
    }

    public byte[] Decrypt(byte[] inputBytes, byte[] key, byte[] init)
    {
        var cipher = new BufferedBlockCipher(new CbcBlockCipher(new DesEngine()));
        var keySpec = new KeyParameter(key);
        ParametersWithIV keyParameterWithIv = new ParametersWithIV(keySpec, init);
        // False selects decryption; the steps otherwise match Encrypt.
        cipher.Init(false, keyParameterWithIv);
        var buffer = new byte[cipher.GetOutputSize(inputBytes.Length)];
        var length = cipher.ProcessBytes(inputBytes, 0, inputBytes.Length, buffer, 0);
        length += cipher.DoFinal(buffer, length);
        var result = new byte[length];
        System.Array.Copy(buffer, result, length);
        return result;
    }
}
