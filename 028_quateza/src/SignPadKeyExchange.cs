/*
 * Sets up a session cipher with a HID signature pad over feature reports. It cancels pending async
 * events, sends an RSA public key (exponent, then modulus in 64-byte parts) and waits for the
 * device. It then reads back a 256-byte session key, decrypts it with OAEP using the static
 * private key, and builds a Rijndael transform with a 128-bit block. Handshake must complete
 * before Encrypt is called. The RSA key pair is static, so every instance in the process shares
 * it.
 */
using System;
using System.Security.Cryptography;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.Exceptions;

internal sealed class SignPadKeyExchange : IWacomProtocol
{
    private readonly WacomSignPadHidDevice _mTransport;

    private ICryptoTransform _mCryptoTransform;

    private static readonly RSAParameters RsaPublicKeyInfo;

    /// <summary>
    /// A 2048-bit key, so the exported modulus is 256 bytes and goes out in four 64-byte parts.
    /// </summary>
    private static readonly RSACryptoServiceProvider RsaCryptoServiceProvider = new RSACryptoServiceProvider(2048);

    static SignPadKeyExchange()
    {
        RsaPublicKeyInfo = RsaCryptoServiceProvider.ExportParameters(false);
    }

    public SignPadKeyExchange(WacomSignPadHidDevice transport)
    {
        _mTransport = transport;
    }

    /// <summary>
    /// Set true only as the last step of Handshake, so an exception anywhere before that leaves it
    /// false.
    /// </summary>
    private bool _isInitialized;

    public bool IsInitialized
    {
        get { return _isInitialized; }
        private set { _isInitialized = value; }
    }

    public void Handshake()
    {
        // Byte 1 of the 4-byte async-event report is a status code, and any nonzero value aborts
        // the handshake.
        var ucAsyncReturn = _mTransport.GetFeatureReport(ReportId.FEATURE_ASYNC_EVENT, 4);
        if (ucAsyncReturn[1] != 0)
        {
            throw new WacomSTUxException(string.Format("*** Error = {0} while trying to cancel pending asynchronus events ***", ucAsyncReturn[1]));
        }

        // Reports use byte 0 for the command, byte 1 for the part, byte 2 for a length or value,
        // and bytes 3 to 66 for up to 64 payload bytes. The buffer is cleared between reports so
        // bytes from one report do not carry into the next.
        var reportSet = new byte[67];

        /* ----- Set R to Device ----- */
        Array.Clear(reportSet, 0, reportSet.Length);

        reportSet[0] = 0x01;                        /* Set R to Device pt1 */
        reportSet[1] = 0x00;

        /* mod */
        reportSet[2] = 0x82;

        _mTransport.SetFeatureReport(ReportId.FEATURE_ENCRYPTION_DATA, reportSet);

        /* ----- Set Z To Device ----- */
        Array.Clear(reportSet, 0, reportSet.Length);

        reportSet[0] = 0x02;                        /* Set Z to Device pt1 */
        reportSet[1] = 0x00;

        // The exponent length is stored as a single byte, and the exponent bytes follow from index
        // 3.
        reportSet[2] = (byte)RsaPublicKeyInfo.Exponent.Length;
        Array.Copy(RsaPublicKeyInfo.Exponent, 0, reportSet, 3, RsaPublicKeyInfo.Exponent.Length);

        _mTransport.SetFeatureReport(ReportId.FEATURE_ENCRYPTION_DATA, reportSet);

        Array.Clear(reportSet, 0, reportSet.Length);

        // With a 256-byte modulus this runs at offsets 0, 64, 128 and 192, sending four part-1
        // reports. modBuffer is always 64 bytes, so byte 2 always holds 64.
        for (var modPosition = 0; modPosition < RsaPublicKeyInfo.Modulus.Length;
            modPosition += 64)
        {
            var modBuffer =
                new byte[64];

            Array.Copy(RsaPublicKeyInfo.Modulus, modPosition, modBuffer, 0, Math.Min(
                    64,
                    RsaPublicKeyInfo.Modulus.Length - modPosition));

            reportSet[0] = 0x02; /* Set Z To Device pt1 */
            reportSet[1] = 0x01;

            reportSet[2] = (byte)modBuffer.Length;              /* ModData Size */
            Array.Copy(modBuffer, 0, reportSet, 3, modBuffer.Length); /* mod */
            
            _mTransport.SetFeatureReport(ReportId.FEATURE_ENCRYPTION_DATA, reportSet);

            Array.Clear(reportSet, 0, reportSet.Length);
        }

        // The buffer was cleared at the end of the loop, so only the command byte is set.
        reportSet[0] = 0x03; /* Set Z To Device pt3 */

        _mTransport.SetFeatureReport(ReportId.FEATURE_ENCRYPTION_DATA, reportSet);

        /* ----- Get Z From Device */

        var ucZGet = _mTransport.GetFeatureReport(ReportId.FEATURE_ENCRYPTION_DATA, 68);

        // Bytes 7 and 8 of the 68-byte reply report whether the device processed the first and
        // second steps; a nonzero value is the error code.
        if (ucZGet[7] != 0)
        {   /* SetR Not Processed */
            throw new WacomSTUxException(string.Format("*** Error = {0} while processing q (SetR) in the device. ***", ucZGet[7]));
        }

        if (ucZGet[8] != 0)
        {   /* SetZ Not Processed */
            throw new WacomSTUxException(string.Format("*** Error = {0} while processing Z in the device. ***", ucZGet[8]));
        }

        reportSet[0] = 0x05;
        _mTransport.SetFeatureReport(ReportId.FEATURE_ENCRYPTION_DATA, reportSet);
        Array.Clear(
            reportSet,
            0,
            reportSet.Length);

        /* ----- Wait for the Public Key to be Available ----- */
        var start = DateTime.Now;

        // The body runs at least once, polling until async-event byte 1 reads 0, and gives up
        // after more than 5 seconds of wall-clock time from DateTime.Now.
        do
        {
            var elapsed = DateTime.Now.Subtract(start);

            if (elapsed.TotalSeconds > 5d)
            {
                throw new WacomSTUxException("Failed to wait for encryption.");
            }

            ucAsyncReturn = _mTransport.GetFeatureReport(ReportId.FEATURE_ASYNC_EVENT, 4);

        } while (ucAsyncReturn[1] != 0);

        start = DateTime.Now;

        // Resends command 0x03 and rereads the reply until byte 9 is 0, again with a 5-second
        // limit.
        do
        {
            var elapsed = DateTime.Now.Subtract(start);

            if (elapsed.TotalSeconds > 5d)
            {
                throw new WacomSTUxException("Failed to wait for encryption.");
            }

            reportSet[0] = 0x03; /* GET C */
            _mTransport.SetFeatureReport(ReportId.FEATURE_ENCRYPTION_DATA, reportSet);

            ucZGet = _mTransport.GetFeatureReport(ReportId.FEATURE_ENCRYPTION_DATA, 68);


        } while (ucZGet[9] != 0);

        /* ----- Get De-Obfuscated and Encrypted Session Key pt1 ----- */
        var oSessionKey = new byte[256];

        byte ucOffset;

        // Four requests, with offsets 0 to 3 in byte 2, each copy 64 bytes from reply index 4 to
        // position offset times 64, giving the 256 bytes that a 2048-bit RSA decryption expects.
        for (ucOffset = 0; ucOffset < 4; ucOffset++)
        {
            reportSet[0] = 0x04;
            reportSet[1] = 0x02;
            reportSet[2] = ucOffset;
            _mTransport.SetFeatureReport(ReportId.FEATURE_ENCRYPTION_DATA, reportSet);

            ucZGet = _mTransport.GetFeatureReport(ReportId.FEATURE_ENCRYPTION_DATA, 68);
            Array.Copy(ucZGet,
                4,
                oSessionKey,
                ucOffset * 64,
                64);
        }

        /* ----- Decrypted Session Key ----- */
        var ucDecryptedSessionKey = RsaCryptoServiceProvider.Decrypt(oSessionKey, true);


        /* ----- Create the Object ----- */
        var rijndaelManaged = new RijndaelManaged
        {
            /* ----- It's easier to set the KeySize than BlockSize ----- */
            KeySize = 128,

            Padding = PaddingMode.None
        };

        /* ----- Remove the Command Byte from the Session Key ----- */

        var ucAes256Key = new Byte[ucDecryptedSessionKey.Length - 1];
        // Byte 0 of the decrypted key is dropped. The rest must be a valid Rijndael key length of
        // 16, 24 or 32 bytes, or CreateDecryptor throws.
        Array.Copy(
            ucDecryptedSessionKey,
            1,
            ucAes256Key,
            0,
            ucAes256Key.Length);

        // BlockSize is 128 bits, so the IV is 16 zero bytes.
        var iv = new byte[rijndaelManaged.BlockSize / 8];
        _mCryptoTransform = rijndaelManaged.CreateDecryptor(ucAes256Key, iv);
        IsInitialized = true;
    }

    /// <summary>
    /// Passes the whole buffer through the stored transform in one final-block call. With
    /// PaddingMode.None the length must be a multiple of 16. Before Handshake the field is null, so
    /// the call throws.
    /// </summary>
    public byte[] Encrypt(byte[] data)
    {
        return _mCryptoTransform.TransformFinalBlock(data, 0, data.Length);
    }
}
