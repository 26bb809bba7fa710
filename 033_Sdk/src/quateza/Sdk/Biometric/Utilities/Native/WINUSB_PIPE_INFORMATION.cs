/*
 * PipeId holds the endpoint address; bit 7 (0x80) set marks an IN pipe.
 */
namespace quateza.Sdk.Biometric.Utilities.Native
{
	public struct WINUSB_PIPE_INFORMATION
	{
		internal USBD_PIPE_TYPE PipeType;
		internal byte PipeId;
		internal ushort MaximumPacketSize;
		internal byte Interval;
	}
}
