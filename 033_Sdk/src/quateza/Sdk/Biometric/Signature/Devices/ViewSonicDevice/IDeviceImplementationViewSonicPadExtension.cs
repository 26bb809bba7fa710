/*
 * Extra operations for one pad family: opening a connection by window, port, index or uid,
 * checking and closing it, pen width and colour, a still image, and video loading and playback.
 */
using System;
using System.Drawing;

namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice
{
	public interface IDeviceImplementationViewSonicPadExtension
	{
		[CLSCompliant(false)]
		void ViewSonicPadOpenConnection(IntPtr? hwnd = null, int? nPort = null, int? deviceId = null,
			uint? deviceUid = null);

		void ViewSonicPadCloseConnection();

		bool ViewSonicPadConnectionIsOpen();

		/// <summary>
		/// Members that use uint are marked CLSCompliant(false) because unsigned types are not
		/// CLS-compliant.
		/// </summary>
		[CLSCompliant(false)]
		uint GetPenWidth();

		[CLSCompliant(false)]
		uint GetPenColorAsRGB565();

		[CLSCompliant(false)]
		bool SetPenWidth(uint penWidth);

		[CLSCompliant(false)]
		bool SetPenColor(uint rgb565);

		bool SetImage(Image image);

		bool VideoLoad(byte[] data,
			Native.ViewSonicTabletCoreDriver.VSProgressCallBack progressCallBack);

		bool VideoPlay();

		bool VideoPause();

		bool VideoStop();

		bool VideoClear();

		bool IsVideoPlaying();
	}
}
