/*
 * StepOver extension: toggles the sandwatch and rotate button, configures the sign-confirm dialog
 * and document mode for the next signature, shows document pages either in one call or streamed in
 * chunks, signs a hash on the pad, sets 180-degree rotation, and raises an event when page buttons
 * are pressed.
 */
using System.Drawing;

using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Types.Device;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice
{
    public interface IDeviceImplementationStepOverExtension
    {
        bool StepOverDisplaySandwatch { get; set; }

        bool StepOverDisplayRotateButton { get; set; }

        event StepOverPageButtonClickedEventHandler StepOverPageButtonClicked;

        UserClicked StepOverLastSignConfirmDialogResult { get; }
        
        Size StepOverDocViewImageSize { get;}

        void StepOverSetNextSignatureDefaultMode();
        
        void StepOverSetNextSignatureDocMode(Bitmap docPage, Rectangle docPageSignAreaInPixelsUpperLeft, string text);

        void StepOverConfigureSignConfirmDialog(bool show, int timeoutInSeconds);

        void StepOverViewDocPage(Image docPage, int pageNumber, int totalPageNumber, bool enableZoomInButton, bool enableZoomOutButton, bool enablePageButtons, bool enableStartSigningButton);

        /// <summary>
        /// Streaming alternative to StepOverViewDocPage: Begin announces the total RLE data length
        /// and page options, LoadChunk supplies bytes at a given offset, and End completes the
        /// page.
        /// </summary>
        void StepOverViewDocPageBegin(int rleDataLength, int pageNumber, int totalPageNumber, bool enableZoomInButton, bool enableZoomOutButton, bool enablePageButtons, bool enableStartSigningButton);

        void StepOverViewDocPageLoadChunk(int offset, byte[] data);

        void StepOverViewDocPageEnd();

        void StepOverViewDocPageListenEnd(bool idleDevice);
        
        DeviceInformation StepOverPerformGetDeviceInformationWithFullScreenSize();

        /// <summary>
        /// Returns the button the user pressed and hands the signed hash back through the out
        /// parameter.
        /// </summary>
        UserClicked StepOverSignHash(byte[] hash, out byte[] signedHash, int timeoutInSeconds);

        void StepOverSetRotation(bool rotate180);
    }
}
