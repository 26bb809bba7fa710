/*
 * Categories used to classify detected signature input devices.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    public enum WellKnownDeviceType
    {
        Mouse,
        WinTab,
        WinTabScreen,
        TabletPc,
        AndroidUsb,

        Other
    }
}
