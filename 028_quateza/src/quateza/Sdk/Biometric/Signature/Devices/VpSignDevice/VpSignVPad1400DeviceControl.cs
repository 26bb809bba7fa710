/*
 * Builds a VpSignVpadDeviceImplementation bound to this control, installs it as the
 * implementation, and re-raises its button and signature-end events as this control's own. Each
 * VPad member passes straight through to DeviceImplementation, cast to
 * IDeviceImplementationVPadExtension.
 */
using System.Drawing;

namespace quateza.Sdk.Biometric.Signature.Devices.VpSignDevice
{
    public class VpSignVPad1400DeviceControl : DeviceControl, IDeviceImplementationVPadExtension
    {
        public VpSignVPad1400DeviceControl()
        {
            var vpSignVpadDeviceImplementation = new VpSignVpadDeviceImplementation(this);
            SetImplementation(vpSignVpadDeviceImplementation);

            // Subscribers attach to this control's events rather than to the implementation; with
            // no subscribers, the null-conditional makes each forward a no-op.
            vpSignVpadDeviceImplementation.ButtonClicked += button => { ButtonClicked?.Invoke(button); };
            vpSignVpadDeviceImplementation.SignatureEnded += () => { SignatureEnded?.Invoke(); };
        }

        public event VpSignVpadDeviceImplementation.ButtonClickedEventHandler ButtonClicked;
        public event VpSignVpadDeviceImplementation.SignatureEndedEventHandler SignatureEnded;

        /// <summary>
        /// If DeviceImplementation does not implement IDeviceImplementationVPadExtension, this cast
        /// and the others throw InvalidCastException.
        /// </summary>
        public Size VPadScreenSize => ((IDeviceImplementationVPadExtension)DeviceImplementation).VPadScreenSize;

        public Size VPadSignAreaSize => ((IDeviceImplementationVPadExtension)DeviceImplementation).VPadSignAreaSize;

        public void VPadSetNextSignatureDefaultMode()
        {
            ((IDeviceImplementationVPadExtension)DeviceImplementation).VPadSetNextSignatureDefaultMode();
        }

        public void VPadSetNextSignatureDocMode(Rectangle docPageSignAreaInPixelsUpperLeft)
        {
            ((IDeviceImplementationVPadExtension)DeviceImplementation).VPadSetNextSignatureDocMode(
                docPageSignAreaInPixelsUpperLeft);
        }

        public void VPadViewDocPage(Image docPage)
        {
            ((IDeviceImplementationVPadExtension)DeviceImplementation).VPadViewDocPage(docPage);
        }
    }
}
