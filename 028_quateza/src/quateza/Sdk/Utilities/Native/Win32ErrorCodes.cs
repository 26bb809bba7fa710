/*
 * Names Win32 error codes; ERROR_NO_MORE_ITEMS is an alias sharing NoMoreData's value 0x103.
 */
using Microsoft.Win32.SafeHandles;

namespace quateza.Sdk.Utilities.Native
{
	public enum Win32ErrorCodes
	{
		ERROR_SUCCESS = 0,
		ERROR_INSUFFICIENT_BUFFER = 122,
		NoMoreData = 0x103,
		ERROR_NO_MORE_ITEMS = NoMoreData,
	}
}
