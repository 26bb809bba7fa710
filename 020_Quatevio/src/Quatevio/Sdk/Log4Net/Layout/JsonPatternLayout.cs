using System;
using System.Collections.Generic;
using quatevio.Sdk.Log4Net;
using log4net.Layout.Pattern;
using quatevio.Sdk.Log4Net.Convertors;
using quatevio.Sdk.Log4Net.Formatter;
using Quatevio.Sdk.Log4Net.Convertors;

namespace Quatevio.Sdk.Log4Net.Layout
{
	/// <summary>
	/// Json pattern layout url encodes properties and exceptions,
	/// so the " character will never be sent encounterd by the log parser
	/// thus we won't have invalid json.
	///
	/// As well, exceptions are logged in plain-text in the "message" field,
	/// thus adding text patterns to message will not alter log ingestion in T1Logs.
	/// </summary>
	public class JsonPatternLayout : log4net.Layout.PatternLayout
	{
		/// <summary>
		/// Each converter type is registered under two names, keeping older config tags working
		/// alongside the newer ones.
		/// </summary>
		public JsonPatternLayout()
		{
			this.AddConverter(new log4net.Util.ConverterInfo { Name = ResourceStringLoader.ResolveString(-108323529), Type = typeof(JsonEncodedErrorMessageConvertor) });
			this.AddConverter(new log4net.Util.ConverterInfo { Name = ResourceStringLoader.ResolveString(-108323541), Type = typeof(JsonEncodedErrorMessageConvertor) });
			this.AddConverter(new log4net.Util.ConverterInfo { Name = ResourceStringLoader.ResolveString(-108323556), Type = typeof(JsonEncodedMessageTextConverter) });
			this.AddConverter(new log4net.Util.ConverterInfo { Name = ResourceStringLoader.ResolveString(-108323466), Type = typeof(JsonEncodedMessageTextConverter) });
			this.AddConverter(new log4net.Util.ConverterInfo { Name = ResourceStringLoader.ResolveString(-108323475), Type = typeof(JsonEncodedMessageConvertor) });
			this.AddConverter(new log4net.Util.ConverterInfo { Name = ResourceStringLoader.ResolveString(-108323517), Type = typeof(JsonEncodedMessageConvertor) });
			this.AddConverter(new log4net.Util.ConverterInfo { Name = ResourceStringLoader.ResolveString(-108323402), Type = typeof(MessageTextConverter) });
			this.AddConverter(new log4net.Util.ConverterInfo { Name = ResourceStringLoader.ResolveString(-108323420), Type = typeof(JsonEncodedPropertyConverter) });
			this.AddConverter(new log4net.Util.ConverterInfo { Name = ResourceStringLoader.ResolveString(-108323426), Type = typeof(MessagePropertiesConverter) });
			this.AddConverter(new log4net.Util.ConverterInfo { Name = ResourceStringLoader.ResolveString(-108323338), Type = typeof(JsonEncodedMessagePropertiesConverter) });
			this.AddConverter(new log4net.Util.ConverterInfo { Name = ResourceStringLoader.ResolveString(-108323369), Type = typeof(ExceptionConverter) });
			this.AddConverter(new log4net.Util.ConverterInfo { Name = ResourceStringLoader.ResolveString(-108323385), Type = typeof(ErrorIdConverter) });
			this.AddConverter(new log4net.Util.ConverterInfo { Name = ResourceStringLoader.ResolveString(-108323791), Type = typeof(HashedPropertyConverter) });
		}

		private bool _logOriginalExceptionMessages = true;
		private PropertiesList _plainTextProperties;
		private PropertiesList _skipProperties;
		/// <summary>
		/// Defaults to seed 0 when no hashSeed is configured.
		/// </summary>
		private HashSeed _hashSeed = new HashSeed();

		public PropertiesList plainTextProperties
		{
			get
			{
				return _plainTextProperties;
			}
			set
			{
				_plainTextProperties = value;
			}
		}

		public PropertiesList skipProperties
		{
			get
			{
				return _skipProperties;
			}
			set
			{
				_skipProperties = value;
			}
		}

		public bool logOriginalExceptionMessages
		{
			get
			{
				return _logOriginalExceptionMessages;
			}
			set
			{
				_logOriginalExceptionMessages = value;
			}
		}

		public HashSeed hashSeed
		{
			get
			{
				return _hashSeed;
			}
			set
			{
				_hashSeed = value;
			}
		}

		// important! override this method in order to init in a specific order
		// FYI base.ActivateOptions() makes a call to .CreatePatternParser().Parse().Build() and then calls the per-probe ActivateOptions method, so all formatters are created at this point
		public override void ActivateOptions()
		{
			// The base call builds the converter chain; formatters can only be attached after it
			// exists, and after the configured properties have been deserialized.
			base.ActivateOptions();

			// don't do this during the BuildPatternParser because that one is constructed during each layout initialization
			// but logProperties is deserialized after that
			this.InitFormatters();
		}

		private void InitFormatters()
		{
			// Format options
			var propFormatter = new LogPropertyJsonFormatter(_hashSeed.Value, _plainTextProperties, _skipProperties);
			var textFormatter = new LogPropertyTextFormatter(_hashSeed.Value, _plainTextProperties, _skipProperties);

			// m_head is the first converter of the built chain; every converter is visited once.
			var formatters = m_head;
			while (formatters != null)
			{
				// JsonEncodedMessagePropertiesConverter is tested first because it may also be a
				// MessagePropertiesConverter, and must receive the JSON formatter, not the text
				// one.
				var propertyConverter = formatters as JsonEncodedMessagePropertiesConverter;
				if (propertyConverter != null)
				{
					propertyConverter.InitFormatter(propFormatter);
				}
				else
				{
					var messageConverter = formatters as MessagePropertiesConverter;
					if (messageConverter != null)
					{
						messageConverter.InitFormatter(textFormatter);
					}
				}

				// Checked independently of the branch above, so a converter matching both kinds
				// gets both initializations.
				var exceptionConverter = formatters as ExceptionConverter;
				if (exceptionConverter != null)
				{
					exceptionConverter.InitFormatter(textFormatter);
					exceptionConverter.logOriginalExceptionMessages = this.logOriginalExceptionMessages;
				}
				var hashedPropConverter = formatters as HashedPropertyConverter;
				if (hashedPropConverter != null)
				{
					// Replaces the converter's default seed of 0; without ActivateOptions every
					// hash uses seed 0.
					hashedPropConverter.InitHash(this.hashSeed.Value);
				}
				
				// if more messages are needed, then we can create an interface on each converter OR call a 
				// recursive function similar to this one where we search for a specific formatter/type

				formatters = formatters.Next;
			}
		}

		#region Inner Classes and structs
		public class PropertiesList : HashSet<string>
		{
			public static PropertiesList Parse(string plainTextPropList)
			{
				var ret = new PropertiesList();
				// Throws on a null list. Entries are trimmed and lower-cased, so " Host, ,NDC"
				// yields {"host","ndc"}; blank entries are dropped and duplicates collapse.
				foreach (string property in plainTextPropList.Split(','))
				{
					if (!string.IsNullOrWhiteSpace(property))
					{
						ret.Add(property.ToLowerInvariant().Trim());
					}
				}
				return ret;
			}
		}

		public class HashSeed
		{
			public ulong Value = 0;

			// Constructor must not be removed. Used for serialization
			public HashSeed() { }

			/// <summary>
			/// Any value that is not a valid ulong, such as "-1", "abc" or one above
			/// ulong.MaxValue, leaves the seed at 0 instead of failing configuration.
			/// </summary>
			public static HashSeed Parse(string hashSeedAsString)
			{
				HashSeed ret = new HashSeed { Value = 0 };
				try
				{
					ulong value;
					if (ulong.TryParse(hashSeedAsString, out value))
					{
						ret.Value = value;
					}
				}
				catch (Exception)
				{ }

				return ret;
			}
		}
		#endregion
	}
}
