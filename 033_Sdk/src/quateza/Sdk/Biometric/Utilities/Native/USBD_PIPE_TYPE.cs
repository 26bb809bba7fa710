/*
 * Values 0 to 3 follow the USB transfer type codes: control, isochronous, bulk and interrupt.
 */
namespace quateza.Sdk.Biometric.Utilities.Native
{
	public enum USBD_PIPE_TYPE
	{
		UsbdPipeTypeControl = 0,
		UsbdPipeTypeIsochronous,
		UsbdPipeTypeBulk,
		UsbdPipeTypeInterrupt
	}
}
