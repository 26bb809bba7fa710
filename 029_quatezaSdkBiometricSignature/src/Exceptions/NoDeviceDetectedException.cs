using System;

namespace quateza.Sdk.Biometric.Signature.Exceptions
{
	/// <summary>
	/// Raised when the device a control was made for is not connected.
	/// </summary>
	public sealed class NoDeviceDetectedException : ApplicationException
	{
		public NoDeviceDetectedException()
			: base("No device detected.")
		{
		}
	}
}
