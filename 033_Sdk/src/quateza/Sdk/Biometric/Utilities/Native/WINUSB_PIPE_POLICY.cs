/*
 * Policy type codes 1 to 9 for WinUSB pipe policy calls; they must keep these exact values.
 */
namespace quateza.Sdk.Biometric.Utilities.Native
{
	public enum WINUSB_PIPE_POLICY
	{
		SHORT_PACKET_TERMINATE = 1,
		AUTO_CLEAR_STALL = 2,
		PIPE_TRANSFER_TIMEOUT = 3,
		IGNORE_SHORT_PACKETS = 4,
		ALLOW_PARTIAL_READS = 5,
		AUTO_FLUSH = 6,
		RAW_IO = 7,
		MAXIMUM_TRANSFER_SIZE = 8,
		RESET_PIPE_ON_RESUME = 9
	}
}
