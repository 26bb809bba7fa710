using System.Runtime.InteropServices;

namespace quateza.Sdk.Utilities.Native
{
	public enum USBD_PIPE_TYPE
    {
		/// <summary>
		/// This indicates that the pipe supports control transfers.
		/// </summary>
		UsbdPipeTypeControl = 0,
		/// <summary>
		/// This indicates that the pipe supports isochronous transfers.
		/// </summary>
		UsbdPipeTypeIsochronous = 1,
		/// <summary>
		/// This indicates that the pipe supports bulk transfers.
		/// </summary>
		UsbdPipeTypeBulk = 2,
		/// <summary>
		/// This indicates that the pipe supports interrupt transfers.
		/// </summary>
		UsbdPipeTypeInterrupt = 3
	}


	/// <summary>
	/// Explicit offsets with Size 18 pin the layout to the 18-byte USB device descriptor, so a
	/// 16-bit field at offset 2 is not padded to 4; moving or resizing any field shifts everything
	/// marshaled after it.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 18, CharSet = CharSet.Auto)]
	public struct USB_DEVICE_DESCRIPTOR
	{
		[FieldOffset(0)] internal byte Length;
		[FieldOffset(1)] internal byte DescriptorType;
		[FieldOffset(2)] internal ushort UsbVersion;
		[FieldOffset(4)] internal byte DeviceClass;
		[FieldOffset(5)] internal byte DeviceSubClass;
		[FieldOffset(6)] internal byte DeviceProtocol;
		[FieldOffset(7)] internal byte MaxPacketSize;
		[FieldOffset(8)] internal ushort VendorId;
		[FieldOffset(10)] internal ushort ProductId;
		[FieldOffset(12)] internal ushort DeviceRelease;
		[FieldOffset(14)] internal byte ManufacturerIndex;
		[FieldOffset(15)] internal byte ProductIndex;
		[FieldOffset(16)] internal byte SerialNumberIndex;
		[FieldOffset(17)] internal byte ConfigurationCount;
	}



	/// <summary>
	/// Sequential layout is relied on here, so the field order must stay PipeType, PipeId,
	/// MaximumPacketSize, Interval to match the native structure.
	/// </summary>
	public struct WINUSB_PIPE_INFORMATION
	{
		/// <summary>
		/// The enum has no explicit base type, so it is int and marshals as a 4-byte field.
		/// </summary>
		internal USBD_PIPE_TYPE PipeType;//*must* be 32-bit, regardless of underlying type

		internal byte PipeId;

		internal ushort MaximumPacketSize;

		internal byte Interval;
	}

	/// <summary>
	/// Five fields totalling 8 bytes; their order is the wire order of a control setup packet and
	/// must not change.
	/// </summary>
	public struct WINUSB_SETUP_PACKET
	{
		public byte RequestType;
		public byte Request;
		public ushort Value;
		public ushort Index;
		public ushort Length;
	}
}
