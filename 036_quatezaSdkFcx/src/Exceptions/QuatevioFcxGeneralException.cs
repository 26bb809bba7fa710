using System;

namespace quateza.Sdk.Fcx.Exceptions
{
	/// <summary>
	/// Base of the exceptions thrown by the FCX service wrapper
	/// </summary>
	public class QuatevioFcxGeneralException : Exception
	{
		/// <summary>
		/// Instances this exception with default message.
		/// </summary>
		public QuatevioFcxGeneralException()
		{
		}

		/// <summary>
		/// Instances this exception with given message.
		/// </summary>
		/// <param name="message">Message to display.</param>
		public QuatevioFcxGeneralException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Instances this exception with given message.
		/// </summary>
		/// <param name="message">Message to display.</param>
		/// <param name="innerException">Inner exception.</param>
		public QuatevioFcxGeneralException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
