using System.Drawing;

namespace quateza.Sdk.Biometric.Signature.Devices.VpSignDevice
{
    /// <summary>
    /// Interface for VPad extension.
    /// </summary>
    public interface IDeviceImplementationVPadExtension
    {
        /// <summary>
        /// Gets the size (width and height) of the pixels which are available for displaying results or user feedback on the device's screen.
        /// </summary>
        Size VPadScreenSize { get; }

        /// <summary>
        /// Gets the size (width and height) of the usable signing area in dependence of the current document page.
        /// </summary>
        Size VPadSignAreaSize { get; }

        /// <summary>
        /// This method sets the active mode to the Default Signing Mode. This mode doesnt need a loaded document. In this mode the
        /// whole usable signing area of the device is usable for creating a signature. This mode will be the mode after initial connection
        /// to a device. The Default Signing Mode will be used until the SetMode is called to change the active mode.
        /// </summary>
        void VPadSetNextSignatureDefaultMode();

        /// <summary>
        /// This method sets the active mode to the Document Signing Mode. With setting this mode, the desired sign area have to be given as parameter.
        /// In this mode a document image have to be loaded. So the usable signing area of the device is limited by the pixel location given
        /// by the defined sign area rectangle.
        /// The Document Signing Mode will be used until the SetMode is called to change the active mode.
        /// </summary>
        /// <param name="docPageSignAreaInPixelsUpperLeft">Defines the desired signing area on the displayed document. The coordinates are in image pixel
        /// coordinates of the current displayed document. The origin of this coordinate system is the upper left corner of the displayed document.</param>
        void VPadSetNextSignatureDocMode(Rectangle docPageSignAreaInPixelsUpperLeft);

        /// <summary>
        /// This method loads the document image. This is only useable in mode Document Signing Mode.
        /// </summary>
        /// <param name="docPage">contains the image, which should be shown.</param>
        void VPadViewDocPage(Image docPage);
    }
}
