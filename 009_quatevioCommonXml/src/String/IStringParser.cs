/*
 * Declares conversion of raw strings into ParseResult values, which pair a Result with a
 * ParseSuccess flag so callers can tell a failed parse from a parsed default.
 */
using System;

namespace quatevio.Common.Xml.String
{
    public interface IStringParser
    {
        ParseResult<bool> GetParsedBool(string parsedBool);
        ParseResult<bool?> GetParsedNullableBool(string parsedBool);
        /// <summary>
        /// The date-time methods accept an optional format, and StringParser falls back to a fixed
        /// layout when it is blank.
        /// </summary>
        ParseResult<DateTime> GetParsedDateTimeUtc(string parsedDateTimeUtc, string dateTimeFormat = default);
        ParseResult<DateTime?> GetParsedNullableDateTimeUtc(string parsedDateTimeUtc, string dateTimeFormat = default);
        ParseResult<double> GetParsedDouble(string parsedDouble);
        ParseResult<double?> GetParsedNullableDouble(string parsedDouble);
        ParseResult<TEnum> GetParsedEnum<TEnum>(string parsedEnum) where TEnum : struct;
        ParseResult<TEnum?> GetParsedNullableEnum<TEnum>(string parsedEnum) where TEnum : struct;
        ParseResult<int> GetParsedInt(string parsedInt);
        ParseResult<int?> GetParsedNullableInt(string parsedInt);
        ParseResult<string> GetParsedString(string parsedString);
    }
}
