/*
 * Progress states passed to VSProgressCallBack. STATUS_FAIL is -1, and the others run from 1 to 8
 * with no zero.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native
{
	[CLSCompliant(false)]
	public enum VS_Status
	{
		STATUS_FAIL = -1,

		STATUS_UPLOADING = 0x1,

		STATUS_FLASHING = 0x2,

		STATUS_FLASH_OK = 0x3,

		STATUS_GETTING_CHECKSUM = 0x4,

		STATUS_GET_CHECKSUM_OK = 0x5,

		STATUS_COMPARE_OK = 0x6,

		STATUS_WRITING = 0x7,

		STATUS_WRITE_OK = 0x8
	}
}
