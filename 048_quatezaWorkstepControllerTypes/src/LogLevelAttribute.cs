/*
 * Attaches a WscLogLevel to any kind of code element; the level is set at construction and can be
 * changed later through LogLevel.
 */
using System;

using quateza.WorkstepController.Types.Log;

namespace quateza.WorkstepController.Types
{
	[AttributeUsage(AttributeTargets.All)]
	public class LogLevelAttribute : Attribute
	{
		public LogLevelAttribute(WscLogLevel logLevel)
		{
			this.LogLevel = logLevel;
		}



		public WscLogLevel LogLevel { get; set; }
	}
}
