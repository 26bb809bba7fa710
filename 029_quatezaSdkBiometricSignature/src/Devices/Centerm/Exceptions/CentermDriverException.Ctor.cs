namespace quateza.Sdk.Biometric.Signature.Devices.Centerm.Exceptions
{
    public partial class CentermDriverException
    {
        public CentermDriverException(string caller, CentermError resultCode)
            : base(caller + ": " + resultCode)
        {
            ResultCode = resultCode;
        }

        public CentermError ResultCode { get; private set; }
    }
}
