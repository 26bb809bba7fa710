namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    /// Defines from where the device detection was initiated
    /// </summary>
    public enum DetectedDeviceOrigin
    {
        /// <summary>
        /// Human Interface Device interface
        /// </summary>
        Hid,

        /// <summary>
        /// Native Usb interface
        /// </summary>
        WinUsb,

        WacomTabletPcFallback
    }
}
