/*
 * Parses enum names or numbers without regard to case; a non-enum T or an unknown name throws.
 */
using System;

namespace quateza.Sdk.Utilities.Xml.ConfigWrapper.Converters
{
	public class EnumConverter<T> : AbstractConverter<T>
	{
		protected override T DoConversion(string value)
		{
			System.Type type = typeof(T);
			return (T)Enum.Parse(type, value, true);
		}
	}
}
