using System;

namespace quatevio.Sdk.Log4Net
{
	public static class ExceptionExtension
	{
		/// <summary>
		/// Keeps the structured message with the exception (in its Data) so a log of the exception
		/// can show the message's values.
		/// </summary>
		public static void AddQuatevioLogMessage(this Exception exception, QuatevioLogMessage message)
		{
			exception.Data[typeof(QuatevioLogMessage).Name] = message;
		}
	}
}
