using System;
using System.Xml.Linq;
using quatevio.Common.Xml.String;

namespace quatevio.Common.Xml.Parsing
{
    /// <summary>
    /// Reads typed values from element text through an IStringParser. A missing element gives the
    /// default, or throws when no default is given; text that does not parse always throws
    /// ApplicationException naming the element.
    /// </summary>
    public class ParseXElement : IXElementParser
    {
        private readonly IStringParser _stringParser;

        public ParseXElement(IStringParser stringParser)
        {
            _stringParser = stringParser;
        }

        public bool GetBool(XElement xElement, bool? defaultValue = default)
        {
            return GetValue(xElement, Options(defaultValue, _stringParser.GetParsedBool)).Value;
        }

        public bool? GetNullableBoolOrDefault(XElement xElement, bool? defaultValue = default)
        {
            return GetValue(xElement, new ValueOptions<bool?> { DefaultValue = defaultValue, ParseFunction = _stringParser.GetParsedNullableBool });
        }

        public DateTime GetDateTimeUtc(XElement xElement, string dateTimeFormat)
        {
            return GetValue(xElement, Options<DateTime>(null, s => _stringParser.GetParsedDateTimeUtc(s, dateTimeFormat))).Value;
        }

        public DateTime? GetNullableDateTimeUtcOrDefault(XElement xElement, string dateTimeFormat, DateTime? defaultValue = default)
        {
            return GetValue(xElement, new ValueOptions<DateTime?> { DefaultValue = defaultValue, ParseFunction = s => _stringParser.GetParsedNullableDateTimeUtc(s, dateTimeFormat) });
        }

        public double GetDouble(XElement xElement, double? defaultValue = default)
        {
            return GetValue(xElement, Options(defaultValue, _stringParser.GetParsedDouble)).Value;
        }

        public double? GetNullableDoubleOrDefault(XElement xElement, double? defaultValue = default)
        {
            return GetValue(xElement, new ValueOptions<double?> { DefaultValue = defaultValue, ParseFunction = _stringParser.GetParsedNullableDouble });
        }

        public TEnum GetEnum<TEnum>(XElement xElement, TEnum? defaultValue = default) where TEnum : struct
        {
            return GetValue(xElement, Options(defaultValue, _stringParser.GetParsedEnum<TEnum>)).Value;
        }

        public TEnum? GetNullableEnumOrDefault<TEnum>(XElement xElement, TEnum? defaultValue = default) where TEnum : struct
        {
            return GetValue(xElement, new ValueOptions<TEnum?> { DefaultValue = defaultValue, ParseFunction = _stringParser.GetParsedNullableEnum<TEnum> });
        }

        public int GetInt(XElement xElement, int? defaultValue = default)
        {
            return GetValue(xElement, Options(defaultValue, _stringParser.GetParsedInt)).Value;
        }

        public int? GetNullableIntOrDefault(XElement xElement, int? defaultValue = default)
        {
            return GetValue(xElement, new ValueOptions<int?> { DefaultValue = defaultValue, ParseFunction = _stringParser.GetParsedNullableInt });
        }

        public string GetStringOrDefault(XElement xElement, bool optional = true, string defaultValue = default)
        {
            return GetValue(xElement, new ValueOptions<string> { DefaultValue = defaultValue, ParseFunction = _stringParser.GetParsedString, Optional = optional });
        }

        /// <summary>
        /// A plain getter is optional only when it has a default value.
        /// </summary>
        private static ValueOptions<T?> Options<T>(T? defaultValue, Func<string, ParseResult<T>> parse) where T : struct
        {
            return new ValueOptions<T?>
            {
                DefaultValue = defaultValue,
                ParseFunction = s => { ParseResult<T> result = parse(s); return new ParseResult<T?> { Result = result.Result, ParseSuccess = result.ParseSuccess }; },
                Optional = defaultValue.HasValue
            };
        }

        private static T GetValue<T>(XElement xElement, ValueOptions<T> options)
        {
            if (null == xElement)
            {
                if (!options.Optional)
                {
                    throw new ApplicationException("Missing element with a required value");
                }
                return options.DefaultValue;
            }

            ParseResult<T> result = options.ParseFunction(xElement.Value);
            if (!result.ParseSuccess)
            {
                throw new ApplicationException(string.Format("Invalid value '{0}' in tag '{1}'", xElement.Value, xElement.Name));
            }
            return result.Result;
        }
    }
}
