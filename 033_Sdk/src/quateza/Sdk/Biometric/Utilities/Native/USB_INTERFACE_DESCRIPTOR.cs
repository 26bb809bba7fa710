/*
 * Sequential 9-byte USB interface descriptor made only of bytes, so it has no padding.
 * bNumEndpoints does not count endpoint zero.
 */
using System.Runtime.InteropServices;

namespace quateza.Sdk.Biometric.Utilities.Native
{
	[StructLayout(LayoutKind.Sequential)]
	public struct USB_INTERFACE_DESCRIPTOR
	{
		public byte bLength;

		public byte bDescriptorType;
		public byte bInterfaceNumber;

		public byte bAlternateSetting;

		public byte bNumEndpoints;

		public byte bInterfaceClass;

		public byte bInterfaceSubClass;

		public byte bInterfaceProtocol;

		public byte iInterface;
	}
}
