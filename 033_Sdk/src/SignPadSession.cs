/*
 * Runs a Diffie-Hellman exchange with a signature pad over feature reports and uses the agreed
 * value to decrypt later messages. Flush must run before Transform. It checks the device status,
 * reads the prime and base, and sends a freshly generated host public key. It then waits for the
 * device, reads the device's public key, and stores the shared value. Transform decrypts with AES
 * in ECB mode, using that value as the key.
 */
using System;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Utilities;

internal sealed class SignPadSession : IBufferProcessor
{
    private readonly StuDeviceConnection _connection;

    private byte[] _dhAgreedValue;
    private bool _isDhKeyOk;

    public SignPadSession(StuDeviceConnection connection)
    {
        _connection = connection;
        _dhAgreedValue = new byte[] { };
    }

    public bool IsReady()
    {
        return _isDhKeyOk;
    }

    private void SetDhKeyOk(bool val)
    {
        _isDhKeyOk = val;
    }

    public void Flush()
    {
        byte[] P;
        
        var resp = _connection.ReadFeatureReport(Command.Status, 4);
        
        // A nonzero second status byte aborts the exchange before any key material is read.
        if (resp[1] != 0)
        {
            throw new WacomSTUxException(String.Format(StringLookup.GetString(-1542796232), resp[1]));
        }
        
        var pBuff = _connection.ReadFeatureReport(Command.DhPrime, 16);
        
        // The first byte of each report is skipped; the prime uses the remaining bytes.
        P = new byte[pBuff.Length - 1];
        Array.Copy(pBuff, 1, P, 0, P.Length);
        
        var mSig = P.ConvertBytesToBigInteger();
        
        SetDhKeyOk(!mSig.Equals(Org.BouncyCastle.Math.BigInteger.Zero));
        
        var gBuff = _connection.ReadFeatureReport(Command.DhBase, 16);
        var gTmp = new byte[2];
        Array.Copy(gBuff, 1, gTmp, 0, 2);
        
        var g = gTmp.ConvertBytesToBigInteger();

        if (!IsReady())
        {
            // The session counts as ready if either the prime or the base is nonzero.
            SetDhKeyOk(!g.Equals(Org.BouncyCastle.Math.BigInteger.Zero));
        }

        // create keypair and send public key to tablet
        var dhBasicKeyPairGenerator = new Org.BouncyCastle.Crypto.Generators.DHBasicKeyPairGenerator();
        // No subgroup order is given, and the last argument asks for a 127-bit private value.
        var dhParameters = new Org.BouncyCastle.Crypto.Parameters.DHParameters(mSig, g, null, 127);
        dhBasicKeyPairGenerator.Init(new Org.BouncyCastle.Crypto.Parameters.DHKeyGenerationParameters(new Org.BouncyCastle.Security.SecureRandom(), dhParameters));
        var dhKeyPair = dhBasicKeyPairGenerator.GenerateKeyPair();

        var pubValParams = dhKeyPair.Public as Org.BouncyCastle.Crypto.Parameters.DHPublicKeyParameters;

        if (pubValParams == null)
        {
            throw new System.InvalidCastException("Invalid Public Key Parameters");
        }
        
        var pubArray = pubValParams.Y.ConvertBigIntegerToBytes();

        _connection.SendFeatureReport(Command.HostPublicKey, pubArray);

        // receive tablet public key and reconstruct
        do
        {
            // Polls until the device leaves status 0x03, which blocks while the pad is still
            // handling the host key.
            resp = _connection.ReadFeatureReport(Command.Status, 4);
        } while (resp[1] == 0x03);

        var publicKeyBuff = _connection.ReadFeatureReport(Command.DevicePublicKey, 16);

        var publicKey = new byte[publicKeyBuff.Length - 1];
        Array.Copy(publicKeyBuff, 1, publicKey, 0, publicKey.Length);

        var dhPublicKeyParameters = new Org.BouncyCastle.Crypto.Parameters.DHPublicKeyParameters(publicKey.ConvertBytesToBigInteger(), dhParameters);

        // derive symmetric key
        var basicAgreement = new Org.BouncyCastle.Crypto.Agreement.DHBasicAgreement();
        basicAgreement.Init(dhKeyPair.Private);
        var agreed = basicAgreement.CalculateAgreement(dhPublicKeyParameters);

        _dhAgreedValue = agreed.ConvertBigIntegerToBytes();
    }

    public byte[] Transform(byte[] message)
    {
        // Before Flush has run, this is still the empty array set by the constructor.
        var keyVal = _dhAgreedValue;
        
        var aesManaged = new System.Security.Cryptography.AesManaged();
        aesManaged.KeySize = 128;
        aesManaged.Padding = System.Security.Cryptography.PaddingMode.None;
        // With no padding, the message length must be a multiple of the 16-byte AES block.
        aesManaged.Mode = System.Security.Cryptography.CipherMode.ECB;

        using (aesManaged)
        using (var crypto = aesManaged.CreateDecryptor(keyVal, null))
        {
            var result = crypto.TransformFinalBlock(message, 0, message.Length);

            return result;
        }
    }
}
