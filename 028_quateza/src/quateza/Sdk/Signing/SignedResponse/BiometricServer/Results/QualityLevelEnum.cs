using System;

namespace quateza.Sdk.Signing.SignedResponse.BiometricServer.Results
{
    /// <summary>
    /// Defines the quality rating that can be given to the SignBiome results.
    /// The higher the value of a flag, the more convincing the SignBiome result.
    /// </summary>
    [Flags]
    public enum QualityLevelEnum
    {
        /// <summary>
        /// Flags can be combined; NoFlag is 0, so test individual bits with bitwise AND rather than
        /// equality.
        /// </summary>
        NoFlag = 0,

        /// <summary>
        /// The signature was captured on a stationary device.
        /// </summary>
        Static = 1,

        /// <summary>
        /// The signature was captured on a mobile device.
        ///  </summary>
        Dynamic = 2,

        /// <summary>
        /// Exactly 1 to 3 signatures have been compared.
        /// </summary>
        Basic = 4,

        /// <summary>
        /// At least 4 signatures have been compared.
        /// </summary>
        Advanced = 8,

        /// <summary>
        /// Score was 85% or higher.
        /// </summary>
        High = 16,

        /// <summary>
        /// All signatures have been captured on the same type of device.
        ///  </summary>
        MixedDevices = 32,

        /// <summary>
        /// Captured signature and reference signatures have been normalized before the SignBiome evaluation.
        /// </summary>
        Normalization = 64,
    }
}
