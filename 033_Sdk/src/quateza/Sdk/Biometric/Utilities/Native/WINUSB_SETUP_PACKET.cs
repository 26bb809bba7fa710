/*
 * Eight-byte control request header; Length gives the size of the data stage in bytes.
 */
namespace quateza.Sdk.Biometric.Utilities.Native
{
	public struct WINUSB_SETUP_PACKET
	{
		public byte RequestType;

		public byte Request;

		public ushort Value;

		public ushort Index;

		public ushort Length;
	}
}
