namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    /// Base class for the Euronovate EnSign pads, which are reached through the vendor driver library.
    /// </summary>
    public abstract class WellKnownEnSignDevice : AbstractWellKnownDynamicDevice
    {
        protected WellKnownEnSignDevice(string friendlyName, System.Type controlType, string uniqueDeviceTypeIdentifier)
            : base(WellKnownDeviceType.Other, null, null, null, friendlyName, controlType, uniqueDeviceTypeIdentifier)
        {
        }
    }
}
