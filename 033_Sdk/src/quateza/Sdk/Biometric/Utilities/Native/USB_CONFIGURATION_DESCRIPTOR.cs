/*
 * Sequential USB configuration descriptor; wTotalLength counts this descriptor plus every
 * descriptor that follows it.
 */
using System.Runtime.InteropServices;

namespace quateza.Sdk.Biometric.Utilities.Native
{
	[StructLayout(LayoutKind.Sequential)]
	public struct USB_CONFIGURATION_DESCRIPTOR
	{
		public byte bLength;

		public byte bDescriptorType;
		public ushort wTotalLength;

		public byte bNumInterfaces;

		public byte bConfigurationValue;

		public byte iConfiguration;

		public byte bmAttributes;

		public byte MaxPower;
	}
}
