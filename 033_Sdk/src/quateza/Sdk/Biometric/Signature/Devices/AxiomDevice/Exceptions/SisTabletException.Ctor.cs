namespace quateza.Sdk.Biometric.Signature.Devices.AxiomDevice.Exceptions
{
    public partial class SisTabletException
    {
        public SisTabletException(string caller, int resultCode)
            : base(caller + ": " + resultCode)
        {
            ResultCode = resultCode;
        }

        public int ResultCode { get; private set; }
    }
}
