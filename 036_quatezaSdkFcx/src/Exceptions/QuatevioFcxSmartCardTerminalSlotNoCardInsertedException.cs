using System;

namespace quateza.Sdk.Fcx.Exceptions
{
	/// <summary>
	/// This exception is thrown when no card is inserted in the card terminal
	/// </summary>
	public class QuatevioFcxSmartCardTerminalSlotNoCardInsertedException : QuatevioFcxGeneralException
	{
		/// <summary>
		/// Instances this exception with given message.
		/// </summary>
		/// <param name="message">Message to display.</param>
		public QuatevioFcxSmartCardTerminalSlotNoCardInsertedException(string message)
			: base(message)
		{
		}
	}
}
