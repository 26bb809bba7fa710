using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.FormFilling
{
    /// <summary>
    /// Maps separator settings to the literal characters used when building the number regex and
    /// stripping separators before parsing.
    /// </summary>
    public static class SeparatorTypesExtension
    {
        /// <summary>
        ///     Gets the character represented by the <paramref name="separator" />.
        /// </summary>
        /// <param name="separator">The separator type.</param>
        /// <returns>The character that represent the <paramref name="separator"/></returns>
        public static string GetCharacter(this InputValidationNumber.SeparatorTypes separator)
        {
            switch (separator)
            {
                case InputValidationNumber.SeparatorTypes.Comma:
                    return ",";
                case InputValidationNumber.SeparatorTypes.Point:
                    return ".";
                case InputValidationNumber.SeparatorTypes.Apostrophe:
                    return "'";
                case InputValidationNumber.SeparatorTypes.Blank:
                    return " ";
                // Only reached for a value outside the four named members, such as an integer cast
                // to the enum.
                default:
                    throw WorkstepConfigurationParser.Exceptions.SeparatorTypeNotSupported(separator);
            }
        }
    }

    /// <summary>
    /// Validates whole or decimal numbers against a regex built once from the format node, with
    /// optional thousands separator, sign, currency symbol and inclusive range.
    /// </summary>
    public class InputValidationNumber : InputValidationBase
    {
        /// <summary>
        ///     Defines the name used for the decimal places attribute inside the format node.
        /// </summary>
        public const string XmlAttrDecimalPlaces = "decimalPlaces";

        /// <summary>
        ///     Defines the name used for the decimal separator attribute inside the format node.
        /// </summary>
        public const string XmlAttrDecimalSeparator = "decimalSeparator";

        /// <summary>
        ///     Defines the name used for the thousands separator attribute inside the format node.
        /// </summary>
        protected const string XmlAttrThousandsSeparator = "thousandsSeparator";

        /// <summary>
        ///     Defines the name used for the symbol attribute inside the format node.
        /// </summary>
        public const string XmlAttrSymbol = "symbol";

        /// <summary>
        ///     Defines the name used for the symbol location attribute inside the format node.
        /// </summary>
        public const string XmlAttrSymbolLocation = "symbolLocation";

        /// <summary>
        /// Built in the constructor and carried over by the copy constructor.
        /// </summary>
        private readonly string _numberRegex;

        /// <summary>
        /// Holds the literal separator character, or the empty string when none is configured;
        /// ParseNumber strips it before converting.
        /// </summary>
        private readonly string _thousandsSeparator;

        /// <summary>
        ///     Parsed from configuration: Range items.
        /// </summary>
        private readonly decimal? _rangeFrom;

        private readonly decimal? _rangeTo;

        /// <summary>
        /// Input validation number specific is the number of decimal places for all input fields using it.
        /// </summary>
        public int? DecimalPlaces { get; set; } = 0;

        /// <summary>
        ///     Default constructor
        /// </summary>
        public InputValidationNumber()
        {
        }

        /// <summary>
        ///     Creates a new instance of the <see cref="InputValidationNumber" /> class.
        /// </summary>
        /// <param name="rootElement">The <see cref="XElement" /> containing the field configuration.</param>
        /// <exception cref="ConfigurationParsingException">
        ///     Thrown, if a requested input validation type doesn't match the supported
        ///     input validation types
        /// </exception>
        public InputValidationNumber(XElement rootElement)
        {
            // The format node is read here directly, so it is passed as NotAllowed for a text
            // value while still being required as a node below.
            ParseAttributesFromXElement(rootElement, AttributeTypes.Optional, AttributeTypes.NotAllowed);

            XElement formatElement;

            try
            {
                formatElement = WorkstepConfigurationParser.GetNode(rootElement, XmlFormat);
            }
            catch
            {
                throw
                    WorkstepConfigurationParser.Exceptions.RequiredNodeFormatNotSpecifiedForInputValidationType(
                        Type.ToString());
            }

            // Only a missing attribute stays null, so the initial value of 0 never survives a
            // parse from XML.
            DecimalPlaces = WorkstepConfigurationParser.GetAttributeIntValue(formatElement, XmlAttrDecimalPlaces,
                null);

            // Make sure the number of decimal places are configured
            if (!DecimalPlaces.HasValue)
                throw WorkstepConfigurationParser.Exceptions.InvalidConfigurationAttributeMustBeSpecified(
                    Type.ToString(), XmlAttrDecimalPlaces);

            // Allows 0 to 10 decimal places; 0 means whole numbers only and needs no decimal
            // separator.
            if (DecimalPlaces.Value < 0 || DecimalPlaces.Value > 10)
                throw WorkstepConfigurationParser.Exceptions.ValueForAttrDecimalPlacesNotAllowed(Type.ToString(),
                    DecimalPlaces.Value);

            var strSeparator = WorkstepConfigurationParser.GetAttributeValue(formatElement, XmlAttrDecimalSeparator,
                "");
            if (!string.IsNullOrEmpty(strSeparator))
            {
                // Make sure that the decimal separator is valid
                try
                {
                    // Parsing ignores case, so "comma" and "Comma" are both accepted.
                    DecimalSeparator =
                        WorkstepConfigurationParser.EnumParse<SeparatorTypes>(strSeparator, true);
                }
                catch
                {
                    // Invalid decimal separator
                    throw WorkstepConfigurationParser.Exceptions.InvalidInputFormatUnknownValueForAttribute(
                        Type.ToString(), strSeparator, XmlAttrDecimalSeparator);
                }

                // Make sure that decimal separator is not blank
                if (DecimalSeparator.Value == SeparatorTypes.Blank)
                    throw WorkstepConfigurationParser.Exceptions.InvalidInputFormatValueForAttributeNotSupported(
                        Type.ToString(), strSeparator, XmlAttrDecimalSeparator);
            }

            var strThousandsSep = WorkstepConfigurationParser.GetAttributeValue(formatElement, XmlAttrThousandsSeparator,
                "");
            if (!string.IsNullOrEmpty(strThousandsSep))
            {
                // Make sure the thousands separator is valid
                try
                {
                    ThousandsSeparator =
                        WorkstepConfigurationParser.EnumParse<SeparatorTypes>(strThousandsSep, true);
                }
                catch
                {
                    // Invalid thousand separator
                    throw WorkstepConfigurationParser.Exceptions.InvalidInputFormatUnknownValueForAttribute(
                        Type.ToString(), strThousandsSep, XmlAttrThousandsSeparator);
                }

                // Make sure that the thousands separator is not the same as the decimal separator
                if (DecimalSeparator != null && DecimalSeparator.Value == ThousandsSeparator.Value)
                    throw WorkstepConfigurationParser.Exceptions.InvalidInputFormatAttributeValuesMustBeDifferent(
                        Type.ToString(), XmlAttrDecimalSeparator, XmlAttrThousandsSeparator);
            }

            //Check if the decimal separator is configured when decimal places are supported
            if (DecimalPlaces.Value > 0)
                if (!DecimalSeparator.HasValue)
                    throw WorkstepConfigurationParser.Exceptions
                        .InvalidInputFormatAttributeDecimalSeparatorRequired(Type.ToString(), DecimalPlaces.Value);

            // A symbol location without a symbol is accepted and parsed, but has no effect on the
            // regex.
            Symbol = WorkstepConfigurationParser.GetAttributeValue(formatElement, XmlAttrSymbol, "");
            var symbolLocation = WorkstepConfigurationParser.GetAttributeValue(formatElement,
                XmlAttrSymbolLocation, "");

            // A symbol needs a location, since the regex must know where to expect it.
            if (!string.IsNullOrEmpty(Symbol) && string.IsNullOrEmpty(symbolLocation))
                throw WorkstepConfigurationParser.Exceptions.InvalidInputFormatAttributeSymbolLocationRequired(
                    Type.ToString());

            if (!string.IsNullOrEmpty(symbolLocation))
                try
                {
                    SymbolLocation =
                        WorkstepConfigurationParser.EnumParse<SymbolLocationTypes>(symbolLocation, true);
                }
                catch
                {
                    throw WorkstepConfigurationParser.Exceptions.InvalidInputFormatUnknownValueForAttribute(
                        Type.ToString(), symbolLocation, XmlAttrSymbolLocation);
                }

            // Allowed sign of the number. The '+' is converted to \\+ (same as for the other input fields).
            const string strSign = @"((\+|\-)\ ?)?";

            // Decimal separator, if configured, then it is in the form of the corresponding regex character
            var strDecimalSep = DecimalSeparator != null ? DecimalSeparator.Value.GetCharacter() : "";
            // A thousands separator is honoured even with no decimal separator, e.g. Apostrophe
            // alone accepts "1'234".
            _thousandsSeparator = ThousandsSeparator != null ? ThousandsSeparator.Value.GetCharacter() : "";

            // Build the string with the decimal part of the number
            var strDecimalPart = "";

            // Build the string with the thousands separator
            var strThousandsPart = "";

            // The currency symbol of the number, or empty
            var strSymbol = "";

            // The part after the number (= also symbol position configuration)
            var strEnd = "";

            // The symbol is inserted into the regex almost literally; only dollar and caret are
            // escaped, so other regex characters in a symbol keep their regex meaning.
            if (!string.IsNullOrEmpty(Symbol))
            {
                // Replace the reserved regex characters and support the various positions
                var strSymbolToUse = Symbol.Replace("$", @"\$").Replace("^", @"\^");

                // Start positions place the symbol after the sign, so "-$12" matches while "$-12"
                // does not.
                switch (SymbolLocation)
                {
                    // XXX123(.45)
                    case SymbolLocationTypes.Start:
                        strSymbol = strSymbolToUse;
                        break;
                    // XXX_123(.45)
                    case SymbolLocationTypes.StartWithBlank:
                        strSymbol = strSymbolToUse + @"\ ";
                        break;
                    // 123(.45)XXX
                    case SymbolLocationTypes.End:
                        strEnd = strSymbolToUse;
                        break;
                    // 123(.45)_XXX
                    case SymbolLocationTypes.EndWithBlank:
                        strEnd = @"\ " + strSymbolToUse;
                        break;
                }
            }

            // a normal integer number match
            var strIntPart = @"((\d)+)";

            // a number match with thousands separators
            if (!string.IsNullOrEmpty(_thousandsSeparator))
            {
                // Groups of one to three digits each followed by the separator, then the last
                // group; with Point, "1.234.567" matches but "1234.567" does not. Group sizes are
                // not checked, so "1.22.333" also matches.
                strThousandsPart = @"((\d){1,3}\" + _thousandsSeparator + @")*";
                strIntPart = @"((\d){1,3})";
            }

            // Exactly DecimalPlaces digits are required after the separator; with 2 places and
            // Point, "12.50" matches but "12.5" and "12" do not. The separator is escaped with a
            // backslash, which keeps Point literal.
            if (DecimalPlaces.Value > 0)
                strDecimalPart = string.Format(@"\{0}((\d){{{1}}})", strDecimalSep, DecimalPlaces.Value);

            // Example with Point, 2 places, symbol EUR at EndWithBlank: "^((\+|\-)\
            // ?)?(\d)+\.((\d){2})\ EUR$" accepts "-12.50 EUR".
            _numberRegex = "^" + strSign + strSymbol + strThousandsPart +
                           strIntPart + strDecimalPart + strEnd + "$";

            // Range bounds run through the same regex as user input, so they must be written in
            // the configured format, including separators and symbol.
            if (!string.IsNullOrEmpty(RangeFromAsString))
            {
                _rangeFrom = ParseNumber(RangeFromAsString);

                if (!_rangeFrom.HasValue)
                    throw WorkstepConfigurationParser.Exceptions.CouldNotParseRangeFromAttribute(RangeFromAsString);
            }

            if (!string.IsNullOrEmpty(RangeToAsString))
            {
                _rangeTo = ParseNumber(RangeToAsString);

                if (!_rangeTo.HasValue)
                    throw WorkstepConfigurationParser.Exceptions.CouldNotParseRangeToAttribute(RangeToAsString);
            }

            // from equal to to is allowed here, unlike the date type, so a range can pin a single
            // value.
            if (_rangeTo.HasValue && _rangeFrom.HasValue && _rangeFrom.Value > _rangeTo.Value)
                throw WorkstepConfigurationParser.Exceptions
                    .RangeFromMustBeSmallerThanRangeTo(RangeFromAsString, RangeToAsString);
        }

        /// <summary>
        ///     Gets validation properties form <paramref name="root" /> and create an InputValidationNumber instance.
        /// </summary>
        /// <param name="root">The root XML element.</param>
        /// <returns>The create instance of <see cref="InputValidationNumber" />.</returns>
        public static InputValidationNumber FromXElement(XElement root)
        {
            return null != root ? new InputValidationNumber(root) : null;
        }

        /// <summary>
        ///     Copy constructor
        /// </summary>
        /// <param name="other">The other input validation number for copying</param>
        protected internal InputValidationNumber(InputValidationNumber other)  
        {
            // Base settings, range, separators, symbol, decimal places and the built regex are copied.
            if (other != null)
            {
                base.CopyAttributes(other);
                _rangeFrom = other._rangeFrom;
                _rangeTo = other._rangeTo;
                _numberRegex = other._numberRegex;
                _thousandsSeparator = other._thousandsSeparator;
                DecimalPlaces = other.DecimalPlaces;
                DecimalSeparator = other.DecimalSeparator;
                ThousandsSeparator = other.ThousandsSeparator;
                Symbol = other.Symbol;
                SymbolLocation = other.SymbolLocation;
            }
        }

        /// <summary>
        /// Input validation number specific is the separator to be used to separate the decimal part of the number.
        /// </summary>
        public SeparatorTypes? DecimalSeparator { get; set; }

        /// <summary>
        /// Input validation number specific is the separator to use to 
        /// separate (configure) the thousands part of the number (counting from the decimal separator).
        /// </summary>
        public SeparatorTypes? ThousandsSeparator { get; set; }

        /// <summary>
        ///  the currency symbol, if configured.
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// Controls the position of the currency symbol (only allowed when symbol is provided)
        /// </summary>
        public SymbolLocationTypes? SymbolLocation { get; set; }

        /// <summary>
        ///     Checks the configuration and validates the initial value.
        /// </summary>
        /// <exception cref="ConfigurationParsingException">
        ///     Always thrown, when validation of the input fails.
        /// </exception>
        public override void CheckConfiguration(string value)
        {
            // Format as a plain value is NotAllowed; the number settings live in attributes of the
            // format node instead.
            CheckConfiguration(value, AttributeTypes.NotAllowed);
        }

        /// <summary>
        ///     Converts a number string to decimal
        /// </summary>
        /// <param name="numberString">The number string</param>
        /// <returns>The parsed number or NULL</returns>
        private decimal? ParseNumber(string numberString)
        {
            try
            {
                // The input must match the full pattern before any conversion, so the lenient
                // NumberStyles.Any below never sees unchecked text.
                if (!Regex
                    .IsMatch(numberString, _numberRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250)))
                    return null;

                // Works on a copy; the stripped string is used only for conversion, not for error
                // messages.
                var result = numberString;

                //Remove the symbol before calculation
                if (!string.IsNullOrEmpty(Symbol))
                    result = result.Replace(Symbol, "");

                //Remove the thousands separator
                if (!string.IsNullOrEmpty(_thousandsSeparator))
                    result = result.Replace(_thousandsSeparator, "");

                //Fix the formatting to a parseable string
                result = result.Replace(" ", "").Replace("+", "");
                if (DecimalSeparator.HasValue)
                    result = result.Replace(DecimalSeparator.Value.GetCharacter(), ".");

                // After stripping, the decimal separator is replaced by a point, since parsing uses
                // the invariant culture.
                return decimal
                    .Parse(result, NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            catch
            {
            }

            return null;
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
            // Empty input is accepted without matching the pattern.
            if (string.IsNullOrEmpty(input))
                return;

            var number = ParseNumber(input);
            if (!number.HasValue)
                throw WorkstepConfigurationParser.Exceptions.InputNotValidForType(input, Type.ToString());

            // Bounds are inclusive; a value equal to either bound passes.
            if (_rangeFrom != null && number < _rangeFrom)
                throw WorkstepConfigurationParser.Exceptions.InputDoesNotMatchRangeFromAttribute(input, RangeFromAsString);

            if (_rangeTo != null && number > _rangeTo)
                throw WorkstepConfigurationParser.Exceptions.InputDoesNotMatchRangeToAttribute(input, RangeToAsString);
        }

        /// <summary>
        /// The number settings are written as attributes of a format node after the base elements;
        /// missing values are written as empty attributes rather than omitted.
        /// </summary>
        protected override void AppendInnerElements(XmlWriter writer, OutputDefinition outputDefinition)
        {
            base.AppendInnerElements(writer, outputDefinition);

            writer.WriteStartElement(XmlFormat);
            // An empty decimalPlaces attribute will not parse back, so writing an instance with no
            // DecimalPlaces produces configuration the parser rejects.
            writer.WriteAttributeString(XmlAttrDecimalPlaces, DecimalPlaces?.ToString() ?? "");
            // Enum names are written as-is; parsing ignores case, so they read back to the same
            // value.
            writer.WriteAttributeString(XmlAttrDecimalSeparator, DecimalSeparator?.ToString() ?? "");
            writer.WriteAttributeString(XmlAttrThousandsSeparator, ThousandsSeparator?.ToString() ?? "");
            writer.WriteAttributeString(XmlAttrSymbol, Symbol);
            writer.WriteAttributeString(XmlAttrSymbolLocation, SymbolLocation?.ToString() ?? "");
            writer.WriteEndElement();
        }

        /// <summary>
        ///     Represents all allowed separators that can be configured for input validation number format.
        /// </summary>
        public enum SeparatorTypes
        {
            /// <summary>
            /// Each member must have a case in GetCharacter, or building the regex throws for it.
            /// </summary>
            Comma,
            Point,
            Apostrophe,
            Blank
        }

        /// <summary>
        ///     Represents the allowed symbol location values that can be configured for input validation number format.
        /// </summary>
        public enum SymbolLocationTypes
        {
            /// <summary>
            ///     Symbol is at beginning without any spaces, example: XXX123
            /// </summary>
            Start,

            /// <summary>
            ///     Symbol is at start, separated by one space, example: XXX_123
            /// </summary>
            StartWithBlank,

            /// <summary>
            ///     Symbol is at end without any spaces, example: 123XXX
            /// </summary>
            End,

            /// <summary>
            ///     Symbol is at end, separated by one space, example: 123_XXX
            /// </summary>
            EndWithBlank
        }
    }
}
