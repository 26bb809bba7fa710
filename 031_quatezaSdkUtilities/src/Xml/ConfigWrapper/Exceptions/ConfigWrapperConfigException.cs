using System;

namespace quateza.Sdk.Utilities.Xml.ConfigWrapper.Exceptions
{
	public class ConfigWrapperConfigException : Exception
	{
		public ConfigWrapperConfigException(string message) : base(message)
		{
		}

		public ConfigWrapperConfigException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
