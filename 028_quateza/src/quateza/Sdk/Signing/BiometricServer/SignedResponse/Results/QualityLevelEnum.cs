using System;


namespace quateza.Sdk.Signing.BiometricServer.SignedResponse.Results
{
    /// <summary>
    /// This enumeration describes all available flags to define the quality level in verification settings.
    /// </summary>
    [Flags]
    public enum QualityLevelEnum
    {
        /// <summary>
        /// The none flag allows all signature types
        /// </summary>
        NoFlag = 0,

        /// <summary>
        ///  The Static flag allows only static signatures.
        /// </summary>
        Static = 1,

        /// <summary>
        ///  The Dynamic flag allows only dynamic signatures.
        /// </summary>
        Dynamic = 2,

        /// <summary>
        /// The Basic flag allows only dynamic signatures which have been recorded on a low quality device.
        /// </summary>
        Basic = 4,

        /// <summary>
        ///  The Advanced flag allows only dynamic signatures which have been recorded on a medium quality device.
        /// </summary>
        Advanced = 8,

        /// <summary>
        ///  The High flag allows only dynamic signatures which have been recorded on a high quality device.
        /// </summary>
        High = 16,

        /// <summary>
        ///  The MixedDevices flag allows only dynamic signatures which have been recorded on a low quality device. The comparison component expects a high quality
        /// </summary>
        MixedDevices = 32,

        /// <summary>
        ///  The Normalization flag allows only dynamic signatures which have been recorded on a high quality device. The comparison component expects a low quality.
        /// </summary>
        Normalization = 64
    }
}
