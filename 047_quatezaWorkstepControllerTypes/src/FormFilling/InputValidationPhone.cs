using System;
using System.Text.RegularExpressions;

using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.FormFilling
{
    /// <summary>
    /// Validates international phone numbers made only of digits after a 00 or + prefix; range is
    /// not allowed and the format node is read directly.
    /// </summary>
    public class InputValidationPhone : InputValidationBase
    {
        /// <summary>
        ///     Default constructor
        /// </summary>
        public InputValidationPhone()
        {
        }

        /// <summary>
        ///     Matches numbers with the international prefix (00)
        /// </summary>
        private const string PhoneRegexInternationalLeadingZerosBase = "(00[0-9]+)";

        /// <summary>
        ///     Matches numbers with the international prefix (+)
        /// </summary>
        private const string PhoneRegexInternationalLeadingPlusBase = @"(\+[0-9]+)";

        /// <summary>
        ///     This is the regex used when any of the international number options are used.
        /// </summary>
        private readonly string _phoneRegex;

        /// <summary>
        /// Creates a new instance of the <see cref="InputValidationPhone" /> class.
        /// </summary>
        /// <param name="rootElement">The <see cref="XElement" /> containing the fields configuration.</param>
        /// <exception cref="ConfigurationParsingException">
        ///     Thrown, if a requested input validation type doesn't match the supported
        ///     input validation types, the required attributes are missing, or an invalid configuration was specified.
        /// </exception>
        public InputValidationPhone(XElement rootElement)
        {
            // Both nodes are NotAllowed as plain values, so the format node carries its setting
            // only in its type attribute.
            ParseAttributesFromXElement(rootElement, AttributeTypes.NotAllowed, AttributeTypes.NotAllowed);

            // Required for phone input fields
            XElement formatElement = null;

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

            // The phone format uses the same "type" attribute name as the validation type, but on
            // the format node, not the root.
            var requestedPhoneFormatType = WorkstepConfigurationParser.GetAttributeValue(formatElement, XmlType, "");

            try
            {
                // Parsing ignores case, so "international" selects International.
                FormatType = WorkstepConfigurationParser.EnumParse<FormatTypes>(requestedPhoneFormatType, true);
            }
            catch
            {
                throw
                    WorkstepConfigurationParser.Exceptions.InvalidInputValidationTypeProvided(requestedPhoneFormatType);
            }

            switch (FormatType)
            {
                case FormatTypes.International:
                    // No spaces, dashes or brackets are accepted: "+49301234" matches, "+49 30
                    // 1234" does not.
                    _phoneRegex = "^(" + PhoneRegexInternationalLeadingZerosBase + "|" + PhoneRegexInternationalLeadingPlusBase + ")$";
                    break;
                case FormatTypes.InternationalLeadingZeros:
                    // Requires at least one digit after "00", so "00" alone is rejected.
                    _phoneRegex = "^" + PhoneRegexInternationalLeadingZerosBase + "$";
                    break;
                case FormatTypes.InternationalLeadingPlus:
                    // Requires at least one digit after "+", so "+" alone is rejected.
                    _phoneRegex = "^" + PhoneRegexInternationalLeadingPlusBase + "$";
                    break;
                default:
                    // This shall never happen, as the EnumParse throws if an invalid value is configured
                    throw WorkstepConfigurationParser.Exceptions.ArgumentOutOfRange("FormatType");
            }
        }

        /// <summary>
        ///     Gets validation properties form <paramref name="root" /> and create an InputValidationPhone instance.
        /// </summary>
        /// <param name="root">The root XML element</param>
        /// <returns>The create instance of <see cref="InputValidationPhone" />.</returns>
        public static InputValidationPhone FromXElement(XElement root)
        {
            return null != root ? new InputValidationPhone(root) : null;
        }

        /// <summary>
        ///     Copy constructor
        /// </summary>
        /// <param name="other">The other input validation to copy</param>
        protected internal InputValidationPhone(InputValidationPhone other)
        {
            if (null != other)
            {
                // Calls the override, so FormatType is copied along with the base settings.
                CopyAttributes(other);
                // The built pattern is copied directly, since the copy constructor does not
                // rebuild it from FormatType.
                _phoneRegex = other._phoneRegex;
            }
        }

        /// <summary>
        ///     Number format of text input fields using phone validation
        /// </summary>
        public FormatTypes FormatType { get; set; }

        /// <summary>
        /// Assumes other is an InputValidationPhone; any other subclass makes the cast throw.
        /// </summary>
        protected override void CopyAttributes(InputValidationBase other)
        {
            if (other == null)
                return;

            base.CopyAttributes(other);
            // Copies the format type but not the regex; callers also needing the pattern must copy
            // it separately, as the copy constructor does.
            FormatType = ((InputValidationPhone) other).FormatType;
        }

        /// <summary>
        ///     Checks whether one input validation is equal to the current inputvalidation
        /// </summary>
        /// <param name="other">An input validation</param>
        /// <returns>True, if equal</returns>
        public override bool Equals(InputValidationBase other)
        {
            // Base comparison runs first, so the cast is reached only when types agree; a
            // different subclass with the same base values that claims Type Phone would still fail
            // the cast.
            return base.Equals(other) && FormatType == ((InputValidationPhone) other).FormatType;
        }

        /// <summary>
        ///     Checks the configuration and validates the initial value.
        /// </summary>
        /// <exception cref="ConfigurationParsingException">
        ///     Always thrown, when validation of the input fails.
        /// </exception>
        public override void CheckConfiguration(string value)
        {
            // Format as a plain value is NotAllowed for phone numbers.
            CheckConfiguration(value, AttributeTypes.NotAllowed);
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

            bool valid;
            try
            {
                // Ignoring case has no effect here, as the pattern holds only digits, zeros and a
                // plus sign.
                valid = Regex.IsMatch(input, _phoneRegex, RegexOptions.IgnoreCase,
                    TimeSpan.FromMilliseconds(250));
            }
            catch
            {
                // A regex timeout counts as invalid input.
                valid = false;
            }

            if (!valid)
                throw WorkstepConfigurationParser.Exceptions.InputNotValidForType(input, Type.ToString());
        }

        /// <summary>
        /// Writes the phone format type as the format node's type attribute, which the XElement
        /// constructor reads back.
        /// </summary>
        protected override void AppendInnerElements(XmlWriter writer, OutputDefinition outputDefinition)
        {
            base.AppendInnerElements(writer, outputDefinition);

            writer.WriteStartElement(XmlFormat);
            // Writes the enum name, which parses back because parsing ignores case.
            writer.WriteAttributeString(XmlType, FormatType.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        ///     Describes all available phone format types available for text input field phone validation.
        /// </summary>
        public enum FormatTypes
        {
            /// <summary>
            ///     This format allows any combination of: Starting with (00) or (+), then the numbers 0 - 9.
            /// </summary>
            International = 1,

            /// <summary>
            ///     This format allows any combination of: Starting with (00), then the numbers 0 - 9.
            /// </summary>
            InternationalLeadingZeros = 2,

            /// <summary>
            ///     This format allows any combination of: Starting with (+), then the numbers 0 - 9.
            /// </summary>
            InternationalLeadingPlus = 3
        }
    }
}
