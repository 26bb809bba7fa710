/*
 * Extra operations for one pad family: default or document signing modes, a sign-confirm dialog
 * with a timeout, document page viewing, hash signing, 180-degree rotation and full-screen device
 * information. Page button presses reach StepOverPageButtonClicked with the button and the page
 * number.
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

		UserClicked StepOverLastSignConfirmDialogResult { get; }

		Size StepOverDocViewImageSize { get; }

		event StepOverPageButtonClickedEventHandler StepOverPageButtonClicked;

		void StepOverSetNextSignatureDefaultMode();

		void StepOverSetNextSignatureDocMode(Bitmap docPage, Rectangle docPageSignAreaInPixelsUpperLeft,
			string text);

		void StepOverConfigureSignConfirmDialog(bool show, int timeoutInSeconds);

		void StepOverViewDocPage(Image docPage, int pageNumber, int totalPageNumber, bool enableZoomInButton,
			bool enableZoomOutButton, bool enablePageButtons, bool enableStartSigningButton);

		/// <summary>
		/// This call takes rleDataLength up front instead of an Image. Chunks then follow as byte
		/// arrays at offsets through StepOverViewDocPageLoadChunk, and StepOverViewDocPageEnd comes
		/// after them.
		/// </summary>
		void StepOverViewDocPageBegin(int rleDataLength, int pageNumber, int totalPageNumber, bool enableZoomInButton,
			bool enableZoomOutButton, bool enablePageButtons, bool enableStartSigningButton);

		void StepOverViewDocPageLoadChunk(int offset, byte[] data);

		void StepOverViewDocPageEnd();

		void StepOverViewDocPageListenEnd(bool idleDevice);

		DeviceInformation StepOverPerformGetDeviceInformationWithFullScreenSize();

		/// <summary>
		/// signedHash is an out value; the UserClicked result carries the user's choice.
		/// </summary>
		UserClicked StepOverSignHash(byte[] hash, out byte[] signedHash, int timeoutInSeconds);

		void StepOverSetRotation(bool rotate180);
	}
}
