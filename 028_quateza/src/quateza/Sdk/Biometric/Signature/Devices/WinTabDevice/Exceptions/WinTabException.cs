/*
 * Supplies two static last-error checks that pass WinTabException as the type argument and an
 * empty Win32ErrorCodes array to ErrorHandling.CheckLastError, one gated by a success flag.
 */
using System;
using quateza.Sdk.Utilities.Native;
using quateza.Sdk.Utilities.Native.Exceptions;

namespace quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Exceptions
{
	public class WinTabException : SdkNativeException
	{
		public static void CheckLastError(bool success)
		{
			ErrorHandling.CheckLastError<WinTabException>(success, Array.Empty<Win32ErrorCodes>());
		}
		public static void CheckLastError()
		{
			ErrorHandling.CheckLastError<WinTabException>(Array.Empty<Win32ErrorCodes>());
		}
	}
}
