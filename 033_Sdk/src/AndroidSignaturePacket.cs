using quateza.Sdk.Biometric.Signature.Types.Signature;

/// <summary>
/// A signature packet the Android accessory sent, read from its decrypted serialized form.
/// </summary>
internal sealed class AndroidSignaturePacket : SignaturePacket
{
    public AndroidSignaturePacket(byte[] data)
    {
        InitWithBytes(data, 0);
    }
}
