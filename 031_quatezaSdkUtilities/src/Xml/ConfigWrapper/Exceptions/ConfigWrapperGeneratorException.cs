using System;

namespace quateza.Sdk.Utilities.Xml.ConfigWrapper.Exceptions
{
	public class ConfigWrapperGeneratorException : Exception
	{
		public ConfigWrapperGeneratorException(string message) : base(message)
		{
		}

		public ConfigWrapperGeneratorException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
