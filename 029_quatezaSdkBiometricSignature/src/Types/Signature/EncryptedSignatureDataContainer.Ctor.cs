namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    public partial class EncryptedSignatureDataContainer
    {
        public EncryptedSignatureDataContainer()
        {
        }
    }
}
