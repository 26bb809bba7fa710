using System;
using System.Text.RegularExpressions;

using System.Xml.Linq;

namespace quateza.WorkstepController.Types.FormFilling
{
    /// <summary>
    /// Validates e-mail addresses with a fixed pattern; neither a format nor a range may be
    /// configured.
    /// </summary>
    public class InputValidationEmail : InputValidationBase
    {
        /// <summary>
        ///     Defines the regex matching an email address (the standard, most common email input type regex)
        ///     Format:
        ///     - any upper or lower case letter
        ///     - any of these: !#$%&'*+-/=?^_`{|}~
        ///     <para />
        ///     The most frequently used providers have a max local part length of 64 characters, and are therefore
        ///     the default.
        /// </summary>
        private const string EmailRegex =
                @"^(([a-zA-Z0-9!#$%&'*+\-/=?^_`{|}~]{1,64})(\.[a-zA-Z0-9!#$%&'*+\-/=?^_`{|}~]+)*@([a-zA-Z0-9\-]+)(\.[a-zA-Z]+)*)$";

        /// <summary>
        ///     Default constructor
        /// </summary>
        public InputValidationEmail()
        {          
        }

        /// <summary>
        ///     Creates a new instance of the <see cref="InputValidationEmail" /> class.
        /// </summary>
        /// <param name="rootElement">The <see cref="XElement" /> containing the fields configuration.</param>
        /// <exception cref="ConfigurationParsingException">
        ///     Thrown, if a requested input validation type doesn't match the supported
        ///     input validation types
        /// </exception>
        public InputValidationEmail(XElement rootElement)
        {
            // Both range and format are rejected, so an e-mail validation carries only its type.
            ParseAttributesFromXElement(rootElement, AttributeTypes.NotAllowed, AttributeTypes.NotAllowed);
        }

        /// <summary>
        ///     Gets validation properties form <paramref name="root" /> and create an InputValidationEmail instance.
        /// </summary>
        /// <param name="root">The root XML element.</param>
        /// <returns>The create instance of <see cref="InputValidationEmail" />.</returns>
        public static InputValidationEmail FromXElement(XElement root)
        {
            return null != root ? new InputValidationEmail(root) : null;
        }

        /// <summary>
        ///     Copy constructor
        /// </summary>
        /// <param name="other">The other email input type for copying</param>
        protected internal InputValidationEmail(InputValidationEmail other)
        {
            // Only the base settings exist for this type, so copying them is a full copy.
            if (null != other)
            {
                base.CopyAttributes(other);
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
            // Format must not be configured; any value set later on Format fails this check.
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
                valid = Regex.IsMatch(input, EmailRegex, RegexOptions.IgnoreCase,
                    TimeSpan.FromMilliseconds(250));
            }
            catch
            {
                // A regex timeout counts as invalid input, not as an error of its own.
                valid = false;
            }

            if (!valid)
                throw WorkstepConfigurationParser.Exceptions.InputNotValidForType(input, Type.ToString());
        }
    }
}
