/*
 * Explicit 18-byte layout of the standard USB device descriptor, with each field placed at its
 * byte offset from 0x00 to 0x11. The fields are internal, so only code in this assembly can read
 * them.
 */
using System.Runtime.InteropServices;

namespace quateza.Sdk.Biometric.Utilities.Native
{
	[StructLayout(LayoutKind.Explicit, Pack = 0, Size = 18, CharSet = CharSet.Auto)]
	public struct USB_DEVICE_DESCRIPTOR
	{
		[FieldOffset(0x00)]
		internal byte Length;

		[FieldOffset(0x01)]
		internal byte DescriptorType;

		[FieldOffset(0x02)]
		internal ushort UsbVersion;

		[FieldOffset(0x04)]
		internal byte DeviceClass;

		[FieldOffset(0x05)]
		internal byte DeviceSubClass;

		[FieldOffset(0x06)]
		internal byte DeviceProtocol;

		[FieldOffset(0x07)]
		internal byte MaxPacketSize0;

		/// <summary>
		/// USB sends multi-byte fields little-endian, which matches x86, so no byte swap is needed.
		/// </summary>
		[FieldOffset(0x08)]
		internal ushort VendorId;

		[FieldOffset(0x0A)]
		internal ushort ProductId;

		[FieldOffset(0x0C)]
		internal ushort DeviceRelease;

		[FieldOffset(0x0E)]
		internal byte ManufacturerIndex;

		[FieldOffset(0x0F)]
		internal byte ProductIndex;

		[FieldOffset(0x10)]
		internal byte SerialNumberIndex;

		[FieldOffset(0x11)]
		internal byte ConfigurationCount;
	}
}
