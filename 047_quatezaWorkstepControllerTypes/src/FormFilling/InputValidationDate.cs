using System;
using System.Globalization;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.FormFilling
{
    /// <summary>
    /// Validates dates in a required format, optionally within an inclusive range where only the
    /// day part is compared.
    /// </summary>
    public class InputValidationDate : InputValidationBase
    {
        /// <summary>
        ///     Default constructor
        /// </summary>
        public InputValidationDate()
        {
        }


        /// <summary>
        ///     Creates a new instance of the <see cref="InputValidationDate" /> class.
        /// </summary>
        /// <param name="rootElement">The <see cref="XElement" /> containing the fields configuration.</param>
        /// <exception cref="ConfigurationParsingException">
        ///     Thrown, if a requested input validation type doesn't match the supported
        ///     input validation types
        /// </exception>
        public InputValidationDate(XElement rootElement)
        {
            // Range is optional and format is required, so Format is non-empty from here on.
            ParseAttributesFromXElement(rootElement, AttributeTypes.Optional, AttributeTypes.Required);

            // Uppercase days and years are not allowed for date format
            Format = Format.Replace("D", "d").Replace("Y", "y");

            // Range bounds are parsed with the same Format as user input, so they must be written
            // in that format, not in a fixed one.
            if (!string.IsNullOrEmpty(RangeFromAsString))
            {
                _rangeFrom = ParseDate(RangeFromAsString);

                if (!_rangeFrom.HasValue)
                    throw WorkstepConfigurationParser.Exceptions.CouldNotParseRangeFromAttribute(RangeFromAsString);
            }

            if (!string.IsNullOrEmpty(RangeToAsString))
            {
                _rangeTo = ParseDate(RangeToAsString);

                if (!_rangeTo.HasValue)
                    throw WorkstepConfigurationParser.Exceptions.CouldNotParseRangeToAttribute(RangeToAsString);
            }

            //Check if range values are conform
            if (_rangeFrom.HasValue && _rangeTo.HasValue && _rangeTo.Value <= _rangeFrom.Value)
                throw WorkstepConfigurationParser.Exceptions
                    .InputValidationRangeAttributeNotSpecifiedInCorrectOrder();

            // Already covered by the check above, which rejects every case where to is not after
            // from, so this never throws.
            if (_rangeTo.HasValue &&
                _rangeFrom.HasValue &&
                _rangeFrom.Value > _rangeTo.Value)
                throw WorkstepConfigurationParser.Exceptions
                    .RangeFromMustBeSmallerThanRangeTo(RangeFromAsString, RangeToAsString);
        }

        /// <summary>
        ///     Gets validation properties form <paramref name="root" /> and create an InputValidationDate instance.
        /// </summary>
        /// <param name="root">The root XML element.</param>
        /// <returns>The create instance of <see cref="InputValidationDate" />.</returns>
        public static InputValidationDate FromXElement(XElement root)
        {
            return null != root ? new InputValidationDate(root) : null;
        }

        /// <summary>
        ///     Copy constructor
        /// </summary>
        /// <param name="other">The input validation date to copy</param>
        protected internal InputValidationDate(InputValidationDate other)
        {
            // A null source yields an instance with all settings left at their defaults.
            if (null != other)
            {
                base.CopyAttributes(other);
                _rangeFrom = other._rangeFrom;
                _rangeTo = other._rangeTo;
            }
        }

        /// <summary>
        ///     Checks the configuration and validates the initial value.
        /// </summary>
        /// <exception cref="ConfigurationParsingException">
        ///     Always thrown, when validation of the input fails.
        /// </exception>
        public override void CheckConfiguration(string value)
        {
            // Format is Required here, matching what the XElement constructor enforces.
            CheckConfiguration(value, AttributeTypes.Required);
        }

        /// <summary>
        ///     Converts a date string to <see cref="DateTime" />
        /// </summary>
        /// <param name="dateString">The date string</param>
        /// <returns>The date time object</returns>
        private DateTime? ParseDate(string dateString)
        {
            // Stays null if no culture can parse the string; callers treat null as a parse
            // failure.
            DateTime? result = default(DateTime?);

            // First try the invariant culture
            try
            {
                // The invariant culture is tried first, so a string it accepts is never
                // reinterpreted by another culture's month or day names.
                result = DateTime.ParseExact(dateString, Format, CultureInfo.InvariantCulture);
            }
            catch
            {
                // Otherwise try all installed cultures
                foreach (var cinfo in CultureInfo.GetCultures(CultureTypes.AllCultures))
                {
                    // Cultures are tried in the order CultureInfo.GetCultures returns them and the
                    // first success wins; a string valid in several cultures takes the first one's
                    // reading.
                    try
                    {
                        result = DateTime.ParseExact(dateString, Format, cinfo);
                        // Stops at the first culture that parses, so later cultures are not tried.
                        break;
                    }
                    catch
                    {
                    }
                }
            }

            // The cost grows with the number of installed cultures when parsing fails, because
            // every culture is tried and each failure throws.
            return result;
        }

        /// <summary>
        ///     Check if input match the input validation configuration
        /// </summary>
        /// <param name="input">The input</param>
        /// <exception cref="ConfigurationParsingException">
        ///     Always thrown, if the input validation does not match, or does not allow the
        ///     given input
        /// </exception>
        public override void ValidateInput(string input)
        {
            // Empty input is accepted; whether a field is mandatory is not decided here.
            if (string.IsNullOrEmpty(input))
                return;

            var date = ParseDate(input);

            // Parsing depends on the cultures installed, so the same input may pass on one machine
            // and fail on another.
            if (!date.HasValue)
                throw WorkstepConfigurationParser.Exceptions.InputNotValidForTypeMakeSureLanguageIsInstalled(input, Type.ToString());

            if (_rangeFrom.HasValue)
            {
                // Time of day is dropped before comparing, so a bound that carried a time still
                // includes the whole of its day.
                if (date.Value.Date < _rangeFrom.Value.Date)
                {
                    throw WorkstepConfigurationParser.Exceptions.InputDoesNotMatchRangeFromAttribute(input, RangeFromAsString);
                }
            }

            if (_rangeTo.HasValue)
            {
                if (date.Value.Date > _rangeTo.Value.Date)
                {
                    throw WorkstepConfigurationParser.Exceptions.InputDoesNotMatchRangeToAttribute(input, RangeToAsString);
                }
            }
        }

        /// <summary>
        ///     Parsed from configuration: Range items.
        /// </summary>
        private readonly DateTime? _rangeFrom = null;

        /// <summary>
        /// Null when no upper bound is configured; compared only by its date part.
        /// </summary>
        private readonly DateTime? _rangeTo = null;
    }
}
