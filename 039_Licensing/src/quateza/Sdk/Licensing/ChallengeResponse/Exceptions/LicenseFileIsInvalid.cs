using System;

namespace quateza.Sdk.Licensing.ChallengeResponse.Exceptions
{
    /// <summary>
    /// The application licence file is not a valid licence file.
    /// </summary>
    public class LicenseFileIsInvalid : ApplicationException
    {
        public LicenseFileIsInvalid(string message)
            : base(message)
        {
        }
    }
}
