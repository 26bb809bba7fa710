/*
 * Base exception for failed config value conversions. It records the target type, which may be
 * null, next to the message and an optional inner exception.
 */
using System;

namespace quateza.Sdk.Utilities.Xml.ConfigWrapper.Exceptions
{
	public class ConfigWrapperConversionException : Exception
	{
		private Type m_TargetType;

		public ConfigWrapperConversionException(Type t, string message) : base(message)
		{
			TargetType = t;
		}

		public ConfigWrapperConversionException(Type t, string message, Exception innerException) : base(message, innerException)
		{
			TargetType = t;
		}

		public Type TargetType
		{
			get => m_TargetType;
			private set => m_TargetType = value;
		}
	}
}
