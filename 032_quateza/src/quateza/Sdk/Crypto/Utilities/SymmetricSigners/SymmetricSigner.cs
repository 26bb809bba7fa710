/*
 * Encrypts and decrypts with PKCS7 padding, using a block cipher and key that a subclass supplies.
 * Each call runs Init, which builds a fresh PaddedBufferedBlockCipher and stores it and the input
 * in fields, then Execute, which reads them. Because every call overwrites those fields, calls on
 * one instance must not overlap.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Paddings;

namespace quateza.Sdk.Crypto.Utilities.SymmetricSigners
{
    public abstract class SymmetricSigner
    {
        private byte[] _data;
        private PaddedBufferedBlockCipher _cipher;

        public abstract IBlockCipher GetBlockCipher();
        public abstract ICipherParameters GetCipherParameters();

        public byte[] Decrypt(byte[] encryptedDataToDecrypt)
        {
            Init(false, encryptedDataToDecrypt);
            return Execute();
        }

        public byte[] Encrypt(byte[] dataToEncrypt)
        {
            Init(true, dataToEncrypt);
            return Execute();
        }

        protected virtual byte[] Execute()
        {
            var outputSize = _cipher.GetOutputSize(_data.Length);
            var output = new byte[outputSize];

            var processLength = _cipher.ProcessBytes(_data, 0, _data.Length, output, 0);
            processLength += _cipher.DoFinal(output, processLength);

            // GetOutputSize is an upper bound, and decryption strips padding, so the array is
            // trimmed. Example with 16-byte blocks: encrypting 20 bytes gives 32, and decrypting
            // those 32 gives 20.
            if (processLength < outputSize)
            {
                var temp = new byte[processLength];
                System.Array.Copy(output, 0, temp, 0, processLength);
                output = temp;
            }

            return output;
        }

        protected virtual void Init(bool encrypt, byte[] data)
        {
            var theBlockCipher = GetBlockCipher();
            _cipher = new PaddedBufferedBlockCipher(theBlockCipher, new Pkcs7Padding());
            _cipher.Init(encrypt, GetCipherParameters());
            _data = data;
        }
    }
}
