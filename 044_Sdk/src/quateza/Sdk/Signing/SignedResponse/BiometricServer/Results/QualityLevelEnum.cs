/*
 * Quality levels as combinable bit flags; for example Static | Basic is 0x0005. NoFlag is zero,
 * the empty combination.
 */
using System;

namespace quateza.Sdk.Signing.SignedResponse.BiometricServer.Results {
    [Flags]
    public enum QualityLevelEnum {
        NoFlag        = 0,
        Static        = 0x0001,
        Dynamic       = 0x0002,
        Basic         = 0x0004,
        Advanced      = 0x0008,
        High          = 0x0010,
        MixedDevices  = 0x0020,
        Normalization = 0x0040
    }
}
