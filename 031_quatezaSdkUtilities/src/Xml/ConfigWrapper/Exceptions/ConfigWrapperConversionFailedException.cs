/*
 * Raised when config text cannot become the target type. It keeps the raw text in Value and builds
 * its message from that text and the type's Name, writing "<null>" for either one when it is null.
 */
using System;

namespace quateza.Sdk.Utilities.Xml.ConfigWrapper.Exceptions
{
	public class ConfigWrapperConversionFailedException : ConfigWrapperConversionException
	{
		private string m_Value;

		public ConfigWrapperConversionFailedException(Type t, string value) : base(t,
			$"Could not convert value \"{value ?? "<null>"}\" to \"{(t != null ? t.Name : "<null>")}")
		{
			Value = value;
		}

		public ConfigWrapperConversionFailedException(Type t, string value, Exception innerException) : base(t,
			$"Could not convert value \"{value ?? "<null>"}\" to \"{(t != null ? t.Name : "<null>")}", innerException)
		{
			Value = value;
		}

		public string Value
		{
			get => m_Value;
			private set => m_Value = value;
		}
	}
}
