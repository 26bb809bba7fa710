/*
 * An exception type that passes its message and optional inner exception unchanged to
 * ApplicationException.
 */
using System;

namespace quateza.WorkstepController.Types
{
	public class WorkstepConfigurationParserException : ApplicationException
	{
		/// <summary>
		/// If innerException is omitted, it is null and no cause is attached.
		/// </summary>
		public WorkstepConfigurationParserException(string message, Exception innerException = null)
			: base(message, innerException)
		{
		}
	}
}
