/*
 * Turns driver result codes into exceptions: VS_SUCCESS returns quietly, and any other code is
 * thrown together with the given caller string.
 */
using System;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Exceptions
{
	public partial class ViewSonicTabletCoreDriverException : ApplicationException
	{
		public static void CheckResult(string caller, VS_Error resultCode)
		{
			if (resultCode == VS_Error.VS_SUCCESS)
				return;
			throw new ViewSonicTabletCoreDriverException(caller, resultCode);
		}
	}
}
