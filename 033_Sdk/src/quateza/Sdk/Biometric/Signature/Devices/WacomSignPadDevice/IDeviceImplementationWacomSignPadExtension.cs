/*
 * Reads and writes a 32-bit unsigned uid, and clears or draws images on part of the screen.
 */
using System;
using System.Drawing;

namespace quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice
{
	public interface IDeviceImplementationWacomSignPadExtension
	{
		[CLSCompliant(false)]
		uint ReadUid();

		[CLSCompliant(false)]
		void WriteUid(uint uid);

		void ClearScreenPartial(Rectangle bounds);

		void ShowImagePartial(Image image, Point location);
	}
}
