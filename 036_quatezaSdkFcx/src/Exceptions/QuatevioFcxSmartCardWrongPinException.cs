using System;

namespace quateza.Sdk.Fcx.Exceptions
{
	/// <summary>
	/// This exception is thrown when a wrong PIN was entered for a smart card
	/// </summary>
	public class QuatevioFcxSmartCardWrongPinException : QuatevioFcxGeneralException
	{
		/// <summary>
		/// Instances this exception with given message.
		/// </summary>
		/// <param name="message">Message to display.</param>
		public QuatevioFcxSmartCardWrongPinException(string message)
			: base(message)
		{
		}
	}
}
