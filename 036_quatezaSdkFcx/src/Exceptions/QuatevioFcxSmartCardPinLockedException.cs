using System;

namespace quateza.Sdk.Fcx.Exceptions
{
	/// <summary>
	/// This exception is thrown when the PIN of a smart card is locked
	/// </summary>
	public class QuatevioFcxSmartCardPinLockedException : QuatevioFcxGeneralException
	{
		/// <summary>
		/// Instances this exception with given message.
		/// </summary>
		/// <param name="message">Message to display.</param>
		public QuatevioFcxSmartCardPinLockedException(string message)
			: base(message)
		{
		}
	}
}
