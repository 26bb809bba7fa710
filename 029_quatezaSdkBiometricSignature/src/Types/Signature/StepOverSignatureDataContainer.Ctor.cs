namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    public partial class StepOverSignatureDataContainer
    {
        public StepOverSignatureDataContainer()
        {
        }
    }
}
