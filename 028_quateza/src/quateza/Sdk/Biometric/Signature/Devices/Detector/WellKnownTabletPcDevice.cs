/*
 * Describes a detected Tablet PC device by passing the base class the TabletPc category, the
 * TabletPcDeviceControl type, the fixed "TabletPc" identifier and the given IDs and friendly name.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    public class WellKnownTabletPcDevice : WellKnownDevice
    {
        #region Constructors

        public const string UniqueDeviceTypeIdentifier = "TabletPc";

        public WellKnownTabletPcDevice(string vendorId, string productId, string productFriendlyName, string friendlyName)
            : base(WellKnownDeviceType.TabletPc, productId, vendorId, null, friendlyName, typeof(TabletPcDevice.TabletPcDeviceControl), UniqueDeviceTypeIdentifier)
        {
        }
        #endregion
    }
}
