/*
 * Extends IAbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy with Windows Forms layout
 * properties, a PenUp event, tablet state, model and serial queries, LCD drawing, keypad hot spots
 * and access to captured ink. Every method that returns a value, except GetControl, returns a
 * nullable type, so callers must handle null as well as a number.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace quateza.Sdk.Biometric.Signature.Devices.TopazDevice.Native
{
	public interface ISigPlusNetLibProxy : IAbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy
	{
		event EventHandler PenUp;

		DockStyle? Dock { get; set; }

		Padding? Margin { get; set; }

		Padding? Padding { get; set; }

		Image BackgroundImage { get; set; }

		ImageLayout? BackgroundImageLayout { get; set; }

		void SetTabletState(int state);

		int? TabletModelNumber();

		long? TabletSerialNumber();

		int? NumberOfTabletPoints();

		short? KeyPadQueryHotSpot(short key);

		void KeyPadClearHotSpotList();

		bool? LCDSetWindow(int x, int y, int width, int height);

		void SetSigWindow(short coords, short newX, short newY, short newWidth, short newHeight);

		int? GetTabletLogicalXSize();

		int? GetTabletLogicalYSize();

		/// <summary>
		/// Captured ink is read in layers. GetNumberOfStrokes comes first, then
		/// GetNumPointsForStroke for each stroke, then the X, Y and T values for each pair of
		/// stroke and point indexes. Any of these calls can yield null.
		/// </summary>
		int? GetNumberOfStrokes();

		int? GetNumPointsForStroke(int stroke);

		int? GetPointTValue(int strokeIdx, int pointIdx);

		int? GetPointXValue(int strokeIdx, int pointIdx);

		int? GetPointYValue(int strokeIdx, int pointIdx);

		void ClearTablet();

		void LCDClear();

		void KeyPadAddHotSpot(short keyCode, short coordToUse, short x, short y, short width, short height);

		void LCDSetPixelDepth(short pixDepth);

		bool? LCDSendGraphic(int dest, int mode, int x, int y, Bitmap bitmapData);

		void SetImagePenWidth(int penWidth);

		void SetDisplayPenWidth(int penWidth);

		void SetLCDCaptureMode(int captureMode);

		Control GetControl();
	}
}
