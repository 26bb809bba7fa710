using System;

namespace quateza.Sdk.Utilities.Xml.ConfigWrapper.Exceptions
{
	public class ConfigWrapperConversionUnsupportedException : ConfigWrapperConversionException
	{
		public ConfigWrapperConversionUnsupportedException(Type t) : base(t,
			$"Conversion to \"{(t != null ? t.Name : "<null>")}\" is not supported")
		{
		}
	}
}
