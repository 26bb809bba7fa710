/*
 * Abstract sign pad control that builds a single device implementation of the given type,
 * registers it with the base control, and forwards UID reads and writes and partial screen drawing
 * to it.
 */
using System.Drawing;

namespace quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice
{
	public abstract class WacomSignPadDeviceControl : DeviceControl, IDeviceImplementationWacomSignPadExtension
	{
		/// <summary>
		/// Set once in the constructor and never replaced, so the forwarding methods use the
		/// instance registered with the base.
		/// </summary>
		protected WacomSignPadDeviceImplementation WacomSignPadDeviceImplementation;

		protected WacomSignPadDeviceControl(WacomSignPadDeviceType deviceType, bool capturesBiometricData)
			: base(capturesBiometricData)
		{
			// Passing this hands the implementation a reference to its owning control.
			WacomSignPadDeviceImplementation = new WacomSignPadDeviceImplementation(this, deviceType);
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
