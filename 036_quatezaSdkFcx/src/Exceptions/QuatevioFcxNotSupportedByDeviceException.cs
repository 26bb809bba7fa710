using System;

namespace quateza.Sdk.Fcx.Exceptions
{
	/// <summary>
	/// This exception is thrown when the smart card does not support the requested operation
	/// </summary>
	public class QuatevioFcxNotSupportedByDeviceException : QuatevioFcxGeneralException
	{
		/// <summary>
		/// Instances this exception with given message.
		/// </summary>
		/// <param name="message">Message to display.</param>
		public QuatevioFcxNotSupportedByDeviceException(string message)
			: base(message)
		{
		}
	}
}
