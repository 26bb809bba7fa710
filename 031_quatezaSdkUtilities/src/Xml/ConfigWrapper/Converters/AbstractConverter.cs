/*
 * Base for converters from config text to T. Convert turns any exception from a subclass's
 * DoConversion into ConfigWrapperConversionFailedException, which carries the target type and the
 * text.
 */
using System;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.Exceptions;

namespace quateza.Sdk.Utilities.Xml.ConfigWrapper.Converters
{
	public abstract class AbstractConverter<T>
	{
		protected abstract T DoConversion(string value);

		public T Convert(string value)
		{
			T ret = default(T);

			try
			{
				ret = DoConversion(value);
			}
			catch (Exception)
			{
				throw new ConfigWrapperConversionFailedException(typeof(T), value);
			}

			return ret;
		}
	}
}
