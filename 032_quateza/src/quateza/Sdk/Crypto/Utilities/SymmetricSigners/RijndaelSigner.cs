/*
 * Gives SymmetricSigner a new BouncyCastle RijndaelEngine and a KeyParameter on each Encrypt or
 * Decrypt call. The constructor's key array is stored by reference, not copied.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace quateza.Sdk.Crypto.Utilities.SymmetricSigners
{
    public class RijndaelSigner : SymmetricSigner
    {
        private readonly byte[] _key;

        public RijndaelSigner(byte[] key)
        {
            _key = key;
        }

        public override IBlockCipher GetBlockCipher()
        {
            return new RijndaelEngine();
        }

        public override ICipherParameters GetCipherParameters()
        {
            return new KeyParameter(_key);
        }
    }
}
