using System;

namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794
{
    /// <summary>
    /// Raised when ISO/IEC 19794-7 signature data cannot be read, written or validated.
    /// </summary>
    public class IsoIec19794Exception : ApplicationException
    {
        public IsoIec19794Exception(string message)
            : base(message)
        {
        }
    }
}
