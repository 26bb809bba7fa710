/*
 * Exposes a Wacom sign pad's UID read and write, plus partial screen clearing and image display,
 * on top of the shared DeviceControl. Each of these calls is forwarded unchanged to a
 * WacomSignPadDeviceImplementation that the constructor builds for the given device type.
 */
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices.Common;

namespace quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice
{
    public abstract class WacomSignPadDeviceControl : DeviceControl, IDeviceImplementationWacomSignPadExtension
    {
        protected WacomSignPadDeviceImplementation WacomSignPadDeviceImplementation;

        protected WacomSignPadDeviceControl(WacomSignPadDeviceType deviceType, bool capturesBiometricData) : base(
            capturesBiometricData)
        {
            WacomSignPadDeviceImplementation = new WacomSignPadDeviceImplementation(this, deviceType);
            // The same instance is registered with the base class, so the base control and the
            // extension methods here operate on one implementation object.
            SetImplementation(WacomSignPadDeviceImplementation);
        }

        public uint ReadUid()
        {
            return WacomSignPadDeviceImplementation.ReadUid();
        }

        public void WriteUid(uint uid)
        {
            WacomSignPadDeviceImplementation.WriteUid(uid);
        }

        public void ClearScreenPartial(Rectangle bounds)
        {
            WacomSignPadDeviceImplementation.ClearScreenPartial(bounds);
        }

        public void ShowImagePartial(Image image, Point location)
        {
            WacomSignPadDeviceImplementation.ShowImagePartial(image, location);
        }
    }
}
