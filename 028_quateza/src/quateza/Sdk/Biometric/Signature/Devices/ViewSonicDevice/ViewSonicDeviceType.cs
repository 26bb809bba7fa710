using System;

namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice
{
    /// <summary>
    /// Values are fixed identifiers, not an ordering; compare them only for equality.
    /// </summary>
    [CLSCompliant(false)]
    public enum ViewSonicDeviceType
    {
        /// <summary>
        /// ViewSonic(R) pen display / PenTop 2020 / 2, 44 CM (8,7 ") / 1920x1080
        /// </summary>
        NT5010 = 0x00001392,

        /// <summary>
        /// ViewPen24 / 59,9 CM (23,6") / 1920x1080 pixels
        /// </summary>
        PD0521 = 0x0000E643,

        /// <summary>
        /// 24 inch pen display
        /// </summary>
        PD0524 = 0x0000E662
    }
    
}
