/*
 * Implements IStringParser by wrapping the framework TryParse methods and copying their outcome
 * into a ParseResult. Unparseable text gives ParseSuccess false and leaves Result at the type's
 * default value. Each nullable variant repeats its plain counterpart, so its Result is never null.
 * Doubles and dates use the invariant culture, and both date methods share one private helper.
 */
using System;
using System.Globalization;

namespace quatevio.Common.Xml.String
{
    public class StringParser : IStringParser
    {
        public StringParser()
        {
        }

        public ParseResult<TEnum> GetParsedEnum<TEnum>(string parsedEnum) where TEnum : struct
        {
            // Matching ignores case, so "red" and "RED" both parse for a member named Red; on
            // failure parsedEnumResult is the zero value of TEnum.
            bool parseSuccess = Enum.TryParse(parsedEnum, true, out TEnum parsedEnumResult);
            return new ParseResult<TEnum>
            {
                Result = parsedEnumResult,
                ParseSuccess = parseSuccess
            };
        }

        public ParseResult<TEnum?> GetParsedNullableEnum<TEnum>(string parsedEnum) where TEnum : struct
        {
            // The plain enum value is wrapped into TEnum?, so a failed parse still yields the zero
            // value rather than null and callers must check ParseSuccess.
            bool parseSuccess = Enum.TryParse(parsedEnum, true, out TEnum parsedEnumResult);
            return new ParseResult<TEnum?>
            {
                Result = parsedEnumResult,
                ParseSuccess = parseSuccess
            };
        }

        public ParseResult<bool> GetParsedBool(string parsedBool)
        {
            // Integer text is tried first: "1" or "42" gives true, "0" or "-1" gives false, and in
            // each case the parse counts as successful.
            if (int.TryParse(parsedBool, out int intBool))
            {
                return new ParseResult<bool>
                {
                    Result = intBool > 0,
                    ParseSuccess = true
                };
            }
            else
            {
                // Otherwise only "true" or "false" in any letter case succeeds; anything else,
                // null included, fails with Result false.
                bool parseSuccess = bool.TryParse(parsedBool, out bool parsedBoolResult);
                return new ParseResult<bool>
                {
                    Result = parsedBoolResult,
                    ParseSuccess = parseSuccess
                };
            }
        }

        public ParseResult<bool?> GetParsedNullableBool(string parsedBool)
        {
            // Same rules as GetParsedBool; Result is false, not null, when both parses fail.
            if (int.TryParse(parsedBool, out int intBool))
            {
                return new ParseResult<bool?>
                {
                    Result = intBool > 0,
                    ParseSuccess = true
                };
            }
            else
            {
                bool parseSuccess = bool.TryParse(parsedBool, out bool parsedBoolResult);
                return new ParseResult<bool?>
                {
                    Result = parsedBoolResult,
                    ParseSuccess = parseSuccess
                };
            }
        }

        public ParseResult<int> GetParsedInt(string parsedInt)
        {
            // Uses the current culture, so text outside the Int32 range, such as "3000000000",
            // fails with Result 0.
            bool parseSuccess = int.TryParse(parsedInt, out int intResult);
            return new ParseResult<int>
            {
                Result = intResult,
                ParseSuccess = parseSuccess
            };
        }

        public ParseResult<int?> GetParsedNullableInt(string parsedInt)
        {
            bool parseSuccess = int.TryParse(parsedInt, out int intResult);
            return new ParseResult<int?>
            {
                Result = intResult,
                ParseSuccess = parseSuccess
            };
        }

        public ParseResult<double> GetParsedDouble(string parsedDouble)
        {
            // Number style with the invariant culture allows a sign, a '.' decimal point and ','
            // group separators, so "1,234.5" gives 1234.5, while "1e3" fails.
            bool parseSuccess = double.TryParse(parsedDouble, NumberStyles.Number, CultureInfo.InvariantCulture, out var doubleResult);
            return new ParseResult<double>
            {
                Result = doubleResult,
                ParseSuccess = parseSuccess
            };
        }

        public ParseResult<double?> GetParsedNullableDouble(string parsedDouble)
        {
            bool parseSuccess = double.TryParse(parsedDouble, NumberStyles.Number, CultureInfo.InvariantCulture, out var doubleResult);
            return new ParseResult<double?>
            {
                Result = doubleResult,
                ParseSuccess = parseSuccess
            };
        }

        public ParseResult<DateTime> GetParsedDateTimeUtc(string parsedDateTimeUtc, string dateTimeFormat = null)
        {
            // On failure Result is default(DateTime), because the helper resets it before any
            // check.
            bool parseSuccess = TryParseDateTimeUtc(parsedDateTimeUtc, dateTimeFormat, out var dateTimeUtc);
            return new ParseResult<DateTime>
            {
                Result = dateTimeUtc,
                ParseSuccess = parseSuccess
            };
        }

        public ParseResult<DateTime?> GetParsedNullableDateTimeUtc(string parsedDateTimeUtc, string dateTimeFormat = null)
        {
            bool parseSuccess = TryParseDateTimeUtc(parsedDateTimeUtc, dateTimeFormat, out var dateTimeUtc);
            return new ParseResult<DateTime?>
            {
                Result = dateTimeUtc,
                ParseSuccess = parseSuccess
            };
        }

        /// <summary>
        /// Always succeeds and passes the text through unchanged, null included.
        /// </summary>
        public ParseResult<string> GetParsedString(string parsedString)
        {
            return new ParseResult<string>
            {
                Result = parsedString,
                ParseSuccess = true
            };
        }

        /// <summary>
        /// Rejects blank input, then strips every double quote, trims, and parses exactly against
        /// one chosen format.
        /// </summary>
        private bool TryParseDateTimeUtc(string dateTimeUtcString, string dateTimeFormat, out DateTime dateTimeUtc)
        {
            // Initialize output DateTime
            dateTimeUtc = new DateTime();

            // Remove quotes and validate/modify function inputs
            if (string.IsNullOrWhiteSpace(dateTimeUtcString))
            {
                return false;
            }
            
            dateTimeUtcString = dateTimeUtcString.Replace("\"", string.Empty);
            dateTimeUtcString = dateTimeUtcString.Trim();

            string dateTimeFormatMutable;
            // A trailing "z" in either case, or a blank caller format, selects the fixed layout
            // and overrides any format the caller passed.
            if ((dateTimeUtcString.ToLower().EndsWith("z")) || (string.IsNullOrWhiteSpace(dateTimeFormat)))
            {
                dateTimeFormatMutable = "yyyy-MM-ddTHH:mm:ssZ";
            }
            else
            {
                dateTimeFormatMutable = dateTimeFormat;
            }

            // AssumeUniversal reads text without an offset as UTC and AdjustToUniversal keeps the
            // result in UTC, so the returned DateTime has Kind Utc.
            return DateTime.TryParseExact(dateTimeUtcString,
                                          dateTimeFormatMutable,
                                          CultureInfo.InvariantCulture, 
                                          DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal,
                                          out dateTimeUtc);
        }
    }
}
