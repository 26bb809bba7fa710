/*
 * Sets up a symmetric AES cipher for a USB link through an ECDH key agreement and then encrypts or
 * decrypts byte arrays block by block. The constructor creates a fresh 256-bit EC key pair, and
 * GetPublicKey hands out its public half. ExchangePublicKey must be called with the peer's X and Y
 * coordinates before Encrypt or Decrypt do any work. Until then both engines are null and both
 * methods return an empty array. The same agreed secret keys both engines, and each block is
 * processed on its own with no chaining.
 */
using System;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math.EC;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.X509.Extension;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection
{
    public class UsbEncryption
    {
        private AesEngine encryptionAesEngine;
        private AesEngine decryptionAesEngine;

        private readonly ECPublicKeyParameters publicKey;
        private readonly ECPrivateKeyParameters privateKey;

        public UsbEncryption()
        {
            // The ?. guards mean a null generator leaves both key fields null rather than throwing
            // here.
            IAsymmetricCipherKeyPairGenerator keyPairGenerator = GeneratorUtilities.GetKeyPairGenerator("ECDH");
            keyPairGenerator?.Init(new KeyGenerationParameters(new SecureRandom(), 256));
            AsymmetricCipherKeyPair keyPair = keyPairGenerator?.GenerateKeyPair();
            publicKey = keyPair?.Public as ECPublicKeyParameters;
            privateKey = keyPair?.Private as ECPrivateKeyParameters;
        }

        public ECPublicKeyParameters GetPublicKey()
        {
            return publicKey;
        }

        public void ExchangePublicKey(byte[] otherPublicKeyEllipticCurveX, byte[] otherPublicKeyEllipticCurveY)
        {
            var agreement = AgreementUtilities.GetBasicAgreement("ECDH");
            agreement?.Init(privateKey);
            
            X9ECParameters curve = ECNamedCurveTable.GetByOid(X9ObjectIdentifiers.Prime256v1);
            ECDomainParameters curveParameters = new ECDomainParameters(curve.Curve, curve.G, curve.N, curve.H, curve.GetSeed());
            // The peer point is built directly from its raw X and Y coordinates on prime256v1.
            ECPoint otherPublicKey = curveParameters.Curve.CreatePoint(otherPublicKeyEllipticCurveX.ConvertBytesToBigInteger(), otherPublicKeyEllipticCurveY.ConvertBytesToBigInteger());

            // The shared secret is a BigInteger, and its byte form becomes the AES key for both
            // directions, so its byte length decides the AES key size.
            var sharedSecret = agreement?.CalculateAgreement(new ECPublicKeyParameters(otherPublicKey, curveParameters));

            encryptionAesEngine = new AesEngine();
            encryptionAesEngine.Init(true, new KeyParameter(sharedSecret?.ConvertBigIntegerToBytes()));
            decryptionAesEngine = new AesEngine();
            decryptionAesEngine.Init(false, new KeyParameter(sharedSecret?.ConvertBigIntegerToBytes()));
        }

        public byte[] Encrypt(byte[] dataToEncrypt)
        {
            if (dataToEncrypt != null && encryptionAesEngine != null)
            {
                // Input whose length is not a multiple of the block size is zero-extended. With a
                // 16-byte AES block, 20 bytes give remainder 4 and a 32-byte buffer whose last 12
                // bytes are zero.
                int remainingBytes = dataToEncrypt.Length % encryptionAesEngine.GetBlockSize();
                if (remainingBytes != 0)
                {
                    byte[] temp = new byte[dataToEncrypt.Length + (encryptionAesEngine.GetBlockSize() - remainingBytes)];
                    Array.Copy(dataToEncrypt, temp, dataToEncrypt.Length);
                    dataToEncrypt = temp;               
                }

                // Each ProcessBlock call handles one block at the same offset in input and output
                // and returns the block size, which advances pos.
                int pos = 0;
                byte[] encryptedData = new byte[dataToEncrypt.Length];
                while (pos < dataToEncrypt.Length)
                {
                    pos += encryptionAesEngine.ProcessBlock(dataToEncrypt, pos, encryptedData, pos);
                }

                return encryptedData;
            }
            return new byte[0];
        }

        public byte[] Decrypt(byte[] dataToDecrypt)
        {
            if (dataToDecrypt != null && decryptionAesEngine != null)
            {
                // Decrypt pads the same way, so its output length is the padded length and any
                // zero padding added by Encrypt stays in the result.
                int remainingBytes = dataToDecrypt.Length % decryptionAesEngine.GetBlockSize();
                if (remainingBytes != 0)
                {
                    byte[] temp = new byte[dataToDecrypt.Length + (decryptionAesEngine.GetBlockSize() - remainingBytes)];
                    Array.Copy(dataToDecrypt, temp, dataToDecrypt.Length);
                    dataToDecrypt = temp;
                }

                int pos = 0;
                byte[] decryptedData = new byte[dataToDecrypt.Length];
                while (pos < dataToDecrypt.Length)
                {
                    pos += decryptionAesEngine.ProcessBlock(dataToDecrypt, pos, decryptedData, pos);
                }

                return decryptedData;
            }
            return new byte[0];
        }
    }
}
