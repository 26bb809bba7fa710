/*
 * Adds AES encryption to a USB connection, keyed by an ECDH exchange. The constructor makes a
 * fresh key pair, GetPublicKey hands out its public half, and ExchangePublicKey combines the
 * peer's point with the own private key to key two AES engines. Until that exchange has run,
 * Encrypt and Decrypt return an empty array.
 */
using System;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math.EC;
using Org.BouncyCastle.Security;
using quateza.Sdk.Biometric.Signature.Utilities;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection
{
    public class UsbEncryption
    {
        private AesEngine _aesEncryption;
        private AesEngine _aesDecryption;
        private readonly ECPublicKeyParameters _ownPublicKeyEllipticCurve;
        private readonly ECPrivateKeyParameters _ownPrivateKeyEllipticCurve;

        public UsbEncryption()
        {
            // Each instance gets its own key pair with a 256-bit key size; if the generator lookup
            // yields null, both key fields stay null.
            IAsymmetricCipherKeyPairGenerator ecdh = GeneratorUtilities.GetKeyPairGenerator("ECDH");
            ecdh?.Init(new KeyGenerationParameters(new SecureRandom(), 256));
            AsymmetricCipherKeyPair key1 = ecdh?.GenerateKeyPair();
            _ownPublicKeyEllipticCurve = (key1?.Public as ECPublicKeyParameters);
            _ownPrivateKeyEllipticCurve = (key1?.Private as ECPrivateKeyParameters);
        }

        public ECPublicKeyParameters GetPublicKey()
        {
            return (_ownPublicKeyEllipticCurve);
        }

        public void ExchangePublicKey(byte[] otherPublicKeyEllipticCurveX, byte[] otherPublicKeyEllipticCurveY)
        {
            // The peer's X and Y are placed on the named curve prime256v1 (P-256), which the own
            // key must share for the agreement.
            X9ECParameters ecP = ECNamedCurveTable.GetByOid(X9ObjectIdentifiers.Prime256v1);
            ECDomainParameters ecSpec = new ECDomainParameters(ecP.Curve, ecP.G, ecP.N, ecP.H, ecP.GetSeed());
            ECPoint point = ecSpec.Curve.CreatePoint(otherPublicKeyEllipticCurveX.ConvertBytesToBigInteger(), otherPublicKeyEllipticCurveY.ConvertBytesToBigInteger());

            IBasicAgreement aKeyAgree = AgreementUtilities.GetBasicAgreement("ECDH");

            aKeyAgree?.Init(_ownPrivateKeyEllipticCurve);
            Org.BouncyCastle.Math.BigInteger result = aKeyAgree?.CalculateAgreement(new ECPublicKeyParameters(point, ecSpec));

            // Both engines take the same agreed secret as key, one encrypting and one decrypting;
            // calling ExchangePublicKey again replaces both.
            _aesEncryption = new AesEngine();
            _aesEncryption.Init(true, new KeyParameter(result?.ConvertBigIntegerToBytes()));
            _aesDecryption = new AesEngine();
            _aesDecryption.Init(false, new KeyParameter(result?.ConvertBigIntegerToBytes()));
        }

        public byte[] Encrypt(byte[] dataToEncrypt)
        {
            if (dataToEncrypt == null || _aesEncryption == null)
            {
                return (new byte[0]);
            }
            // Input is zero-filled to whole blocks: 20 bytes with a 16-byte block gives padding 4,
            // a 32-byte buffer and two blocks. Empty input skips the loop and yields an empty
            // array.
            int padding = dataToEncrypt.Length % _aesEncryption.GetBlockSize();
            if (padding != 0)
            {
                byte[] paddedBuffer = new byte[dataToEncrypt.Length + (_aesEncryption.GetBlockSize() - padding)];
                Array.Copy(dataToEncrypt, paddedBuffer, dataToEncrypt.Length);
                dataToEncrypt = paddedBuffer;
            }
            int nextStart = 0;
            byte[] encryptedData = new byte[dataToEncrypt.Length];
            while (nextStart < dataToEncrypt.Length)
            {
                // Each block is processed on its own at the same offset in both arrays;
                // ProcessBlock returns the number of bytes handled, which advances the offset.
                nextStart += _aesEncryption.ProcessBlock(dataToEncrypt, nextStart, encryptedData, nextStart);
            }
            return (encryptedData);
        }

        public byte[] Decrypt(byte[] dataToDecrypt)
        {
            if (dataToDecrypt == null || _aesDecryption == null)
            {
                return (new byte[0]);
            }
            // Same rounding as Encrypt; the zero bytes added there stay in the output because the
            // original length is not stored.
            int padding = dataToDecrypt.Length % _aesDecryption.GetBlockSize();
            if (padding != 0)
            {
                byte[] paddedBuffer = new byte[dataToDecrypt.Length + (_aesDecryption.GetBlockSize() - padding)];
                Array.Copy(dataToDecrypt, paddedBuffer, dataToDecrypt.Length);
                dataToDecrypt = paddedBuffer;
            }
            int nextStart = 0;
            byte[] decryptedData = new byte[dataToDecrypt.Length];
            while (nextStart < dataToDecrypt.Length)
            {
                nextStart += _aesDecryption.ProcessBlock(dataToDecrypt, nextStart, decryptedData, nextStart);
            }
            return (decryptedData);
        }
    }
}
