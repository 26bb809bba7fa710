using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.FormFilling
{
    /// <summary>
    /// Base for all text input field validations; each subclass fixes, through the AttributeTypes
    /// it passes to parsing and checking, whether the format and range nodes are optional, required
    /// or rejected for its type.
    /// </summary>
    public abstract class InputValidationBase : ConfigElement
    {
        /// <summary>
        ///     Defines the name used in the workstep configuration for the <see cref="InputValidationBase" />.
        /// </summary>
        public const string XmlRoot = "inputValidation";

        /// <summary>
        ///     Defines the name used for the type attribute in the workstep configuration.
        /// </summary>
        protected const string XmlType = "type";

        /// <summary>
        ///     Defines the name used for the format node in the workstep configuration.
        /// </summary>
        protected const string XmlFormat = "format";

        /// <summary>
        ///     Defines the name used for the range node in the workstep configuration.
        /// </summary>
        protected const string XmlRange = "range";

        /// <summary>
        ///     Defines the name used for the from attribute inside the range node in the workstep configuration.
        /// </summary>
        protected const string XmlAttrRangeFrom = "from";

        /// <summary>
        ///     Defines the name used for the to attribute inside the range node in the workstep configuration.
        /// </summary>
        protected const string XmlAttrRangeTo = "to";

        /// <summary>
        ///     Value for the configuration node <see cref="XmlType" />, when the validation type
        ///     <see cref="InputValidationTypes.Number" /> should be used.
        /// </summary>
        public const string TypeNumber = "number";

        /// <summary>
        ///     Value for the configuration node <see cref="XmlType" />, when the validation type
        ///     <see cref="InputValidationTypes.Phone" /> should be used.
        /// </summary>
        public const string TypePhone = "phone";

        /// <summary>
        ///     Value for the configuration node <see cref="XmlType" />, when the validation type
        ///     <see cref="InputValidationTypes.Email" /> should be used.
        /// </summary>
        public const string TypeEmail = "email";

        /// <summary>
        ///     Value for the configuration node <see cref="XmlType" />, when the validation type
        ///     <see cref="InputValidationTypes.Date" /> should be used.
        /// </summary>
        public const string TypeDate = "date";

        /// <summary>
        ///     Value for the configuration node <see cref="XmlType" />, when the validation type
        ///     <see cref="InputValidationTypes.Time" /> should be used.
        /// </summary>
        public const string TypeTime = "time";

        /// <summary>
        /// Describes how strictly a configuration node is treated for a validation type; Optional
        /// is never tested against, so an optional node is simply accepted when present and ignored
        /// when absent.
        /// </summary>
        protected enum AttributeTypes
        {
            Optional = 0x01,
            Required = 0x02,
            NotAllowed = 0x03
        }

        /// <summary>
        ///     Collection of valid input validation types allowed by the text input fields
        /// </summary>
        public enum InputValidationTypes
        {
            /// <summary>
            ///     This input validation type allows the user to enter integer numbers within a configured range
            /// </summary>
            Number = 0x01,

            /// <summary>
            ///     This input validation type allows the user to enter international phone number strings
            /// </summary>
            Phone = 0x02,

            /// <summary>
            ///     This input validation type allows the user to enter a valid email address
            /// </summary>
            Email = 0x03,

            /// <summary>
            ///     This input validation type allows the user to enter date
            /// </summary>
            Date = 0x04,

            /// <summary>
            ///     This input validation type allows the user to enter a time
            /// </summary>
            Time = 0x05
        }

        /// <summary>
        ///     Checks the input validation whether the <paramref name="input" /> value is valid
        /// </summary>
        /// <param name="input">The input</param>
        /// <exception cref="ConfigurationParsingException">
        ///     Always thrown, if the input validation does not match, or does not allow the
        ///     given input
        /// </exception>
        public abstract void ValidateInput(string input);

        /// <summary>
        ///     Checks, whether the input validation is allowed to be configured, all the required attributes are configured, and
        ///     if the <paramref name="value" />
        ///     matches the configuration.
        /// </summary>
        /// <param name="value">The initial value of the input field</param>
        /// <exception cref="ConfigurationParsingException">
        ///     Always thrown, if the input validation is configured together with a select
        ///     control, or if the initial value does not match the configured input validation.
        /// </exception>
        public abstract void CheckConfiguration(string value);

        /// <summary>
        ///     Returns an instance of the <see cref="InputValidationBase" /> subclasses, depending on the type configured in the
        ///     root element.
        /// </summary>
        /// <param name="rootElement">The root element</param>
        /// <returns>An instance of the <see cref="InputValidationBase" /> subclass</returns>
        public static InputValidationBase FromXElementFactory(XElement rootElement)
        {
            // A missing type attribute yields the empty string, which reaches EnumParse as is; the
            // unknown-type exception below is only reached when parsing returns a value no case
            // handles.
            var type = WorkstepConfigurationParser.GetValue(rootElement, XmlType, "");
            // Parsing ignores case, so "Number", "number" and "NUMBER" all select the same
            // subclass.
            switch (WorkstepConfigurationParser.EnumParse<InputValidationTypes>(type, true))
            {
                case InputValidationTypes.Date:
                    return new InputValidationDate(rootElement);
                case InputValidationTypes.Email:
                    return new InputValidationEmail(rootElement);
                case InputValidationTypes.Number:
                    return new InputValidationNumber(rootElement);
                case InputValidationTypes.Phone:
                    return new InputValidationPhone(rootElement);
                case InputValidationTypes.Time:
                    return new InputValidationTime(rootElement);
            }

            //Error type not implemented
            throw WorkstepConfigurationParser.Exceptions.InputValidationTypeUnknown(type);
        }

        /// <summary>
        ///     Make a copy of the input validation
        /// </summary>
        /// <param name="other">The input validation to be copied</param>
        /// <returns>a copy of the other input validation</returns>
        public static InputValidationBase FromOtherElementFactory(InputValidationBase other)
        {
            // A null source copies to null rather than throwing, so callers can copy optional
            // validations without checking first.
            if (other == null)
                return null;

            // The cast in each case depends on Type matching the runtime subclass; an instance
            // whose Type was set to a different value through the public setter makes the cast
            // throw InvalidCastException.
            switch (other.Type)
            {
                case InputValidationTypes.Date:
                    return new InputValidationDate((InputValidationDate) other);
                case InputValidationTypes.Email:
                    return new InputValidationEmail((InputValidationEmail) other);
                case InputValidationTypes.Number:
                    return new InputValidationNumber((InputValidationNumber) other);
                case InputValidationTypes.Phone:
                    return new InputValidationPhone((InputValidationPhone) other);
                case InputValidationTypes.Time:
                    return new InputValidationTime((InputValidationTime) other);
            }

            //Error type not implemented
            throw WorkstepConfigurationParser.Exceptions.InputValidationTypeUnknown(other.Type.ToString());
        }

        /// <summary>
        ///     Gets or sets the input validation type of the input validation
        /// </summary>
        public InputValidationTypes Type { get; set; }

        /// <summary>
        ///     Gets or sets the input validation format of the input validation, if the respective type supports this setting
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        ///     Gets or sets the input validation setting for the input range start
        /// </summary>
        public string RangeFromAsString { get; set; }

        /// <summary>
        ///     Gets or sets the input validation setting for the input range end
        /// </summary>
        public string RangeToAsString { get; set; }

        /// <summary>
        ///     Parses values from the supplied <paramref name="rootElement" />
        /// </summary>
        /// <param name="rootElement">The xelement to read the information from</param>
        /// <param name="rangeAttributeTypes">The attribute types of the range element</param>
        /// <param name="formatAttributeTypes">The attribute type of the format element</param>
        /// <exception cref="ConfigurationParsingException">
        ///     This exception is thrown if the setting for a certain validation type is
        ///     invalid
        /// </exception>
        protected void ParseAttributesFromXElement(XElement rootElement,
            AttributeTypes rangeAttributeTypes,
            AttributeTypes formatAttributeTypes)
        {
            // Parse the input validation type
            var strValidationType = WorkstepConfigurationParser.GetValue(rootElement, XmlType, "");
            // Any failure while parsing the type is reported as an invalid type, hiding the
            // original exception.
            try
            {
                Type = WorkstepConfigurationParser.EnumParse<InputValidationTypes>(strValidationType, true);
            }
            catch
            {
                throw WorkstepConfigurationParser.Exceptions.InvalidInputValidationTypeProvided(strValidationType);
            }

            // A missing format node reads as the empty string, never null, so later checks and the
            // Date constructor can use Format without a null test.
            Format = WorkstepConfigurationParser.GetValue(rootElement, XmlFormat, "");
            // Required and NotAllowed are checked separately; Optional passes both tests whatever
            // Format holds.
            if (formatAttributeTypes == AttributeTypes.Required && string.IsNullOrEmpty(Format))
                throw WorkstepConfigurationParser.Exceptions.RequiredNodeFormatNotSpecifiedForInputValidationType(
                    strValidationType);

            // Rejecting a format here means a type that reads its format node itself must pass
            // NotAllowed and must not also carry a plain-text format value.
            if (formatAttributeTypes == AttributeTypes.NotAllowed && !string.IsNullOrEmpty(Format))
                throw WorkstepConfigurationParser.Exceptions.NodeNotAllowedForInputValidationType(XmlFormat,
                    strValidationType);

            //Parse the XElement range if provided
            var xElementRange = rootElement.Element(XmlRange);
            // Without a range node both range strings stay null; that null is what
            // AppendInnerElements later tests to decide whether to write a range node.
            if (xElementRange != null)
            {
                // Only NotAllowed is enforced for the range; Required has no check, so no type can
                // demand a range.
                if (rangeAttributeTypes == AttributeTypes.NotAllowed)
                    throw WorkstepConfigurationParser.Exceptions.NodeNotAllowedForInputValidationType(XmlRange,
                        strValidationType);

                // Missing from or to attributes stay null rather than empty, so a range with only
                // a lower or only an upper bound is kept as configured.
                RangeFromAsString = WorkstepConfigurationParser.GetAttributeValue(xElementRange, XmlAttrRangeFrom,
                    null);
                RangeToAsString = WorkstepConfigurationParser.GetAttributeValue(xElementRange, XmlAttrRangeTo, null);
            }
        }

        /// <summary>
        ///     Copies the input validation static attributes from an input validation to this input validation
        /// </summary>
        /// <param name="other">the inpout validation</param>
        protected virtual void CopyAttributes(InputValidationBase other)
        {
            // A null source leaves this instance unchanged.
            if (other == null)
                return;

            Type = other.Type;
            Format = other.Format;
            RangeFromAsString = other.RangeFromAsString;
            RangeToAsString = other.RangeToAsString;
        }

        /// <summary>
        ///     Checks whether one input validation is equal to the current inputvalidation
        /// </summary>
        /// <param name="other">An input validation</param>
        /// <returns>True, if equal</returns>
        public virtual bool Equals(InputValidationBase other)
        {
            // Compares only the base settings; other must not be null, as it is dereferenced
            // without a check. Subclass-specific settings count only where a subclass overrides
            // this.
            return Type == other.Type &&
                   string.Equals(Format, other.Format) &&
                   string.Equals(RangeFromAsString, other.RangeFromAsString) &&
                   string.Equals(RangeToAsString, other.RangeToAsString);
        }

        /// <summary>
        ///     Checks, whether the input validation is allowed to be configured, all the required attributes are configured, and
        ///     if the <paramref name="value" />
        ///     matches the configuration.
        /// </summary>
        /// <param name="value">The initial value of the input field</param>
        /// <param name="formatAttributeTypes">The care to check the format attribute</param>
        /// <exception cref="ConfigurationParsingException">
        ///     Always thrown, if the input validation is configured together with a select
        ///     control, or if the initial value does not match the configured input validation.
        /// </exception>
        protected void CheckConfiguration(string value, AttributeTypes formatAttributeTypes)
        {
            // Repeats the format rules from parsing because Format has a public setter and may
            // have been changed after construction.
            if (formatAttributeTypes == AttributeTypes.NotAllowed && !string.IsNullOrEmpty(Format))
                throw WorkstepConfigurationParser.Exceptions.InputValidationFormatConfiguredWhichIsNotAllowedForType(
                    Type.ToString().ToLower());

            if (formatAttributeTypes == AttributeTypes.Required && string.IsNullOrEmpty(Format))
                throw WorkstepConfigurationParser.Exceptions
                    .NoInputValidationFormatConfiguredWhichIsRequiredForType(Type.ToString().ToLower());


            // Any exception from ValidateInput, including a range or parse failure, is replaced by
            // one generic initial-value error, so the specific cause is lost. An empty or null
            // initial value passes, since every shown ValidateInput returns early on it.
            try
            {
                ValidateInput(value);
            }
            catch
            {
                throw WorkstepConfigurationParser.Exceptions
                    .InitialValueDoesNotMatchTheInputValidationConfiguredForThisField();
            }
        }

        /// <summary>
        ///     Appends the child elements to a xml element
        /// </summary>
        /// <param name="writer">The writer object this is writing to</param>
        /// <param name="outputDefinition">The output definition of the document</param>
        protected virtual void AppendInnerElements(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // Comments are written before each element so the generated configuration documents
            // itself; they change nothing about the data.
            if (outputDefinition.AddXmlComments)
                writer.WriteComment(
                    "The validation type of the text input field (possible values: number, phone, email, date, time)");

            // The type is written lower-case to match the TypeNumber, TypePhone and similar
            // constants, so the output parses back to the same type.
            WorkstepConfigurationParser.WriteElement(writer, XmlType, Type.ToString().ToLower());

            if (outputDefinition.AddXmlComments)
                writer.WriteComment(
                    "The validation format of the text input field (only allowed for types number, phone, date, time)");

            // An empty format is omitted rather than written as an empty node.
            if (!string.IsNullOrEmpty(Format))
                WorkstepConfigurationParser.WriteElement(writer, XmlFormat, Format);

            if (outputDefinition.AddXmlComments)
                writer.WriteComment(
                    "The validation range of the text input field (only allowed for types number, date, time)");
            // The range node is written only if at least one bound exists, and each attribute only
            // if its bound is set, mirroring how parsing leaves unset bounds null.
            if (RangeFromAsString != null || RangeToAsString != null)
            {
                writer.WriteStartElement(XmlRange);
                if (RangeFromAsString != null) writer.WriteAttributeString(XmlAttrRangeFrom, RangeFromAsString);
                if (RangeToAsString != null) writer.WriteAttributeString(XmlAttrRangeTo, RangeToAsString);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Wraps the type-specific content in a single inputValidation element; subclasses extend
        /// the content through AppendInnerElements, not by overriding this.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
                writer.WriteComment("Validation settings for textboxes.");

            writer.WriteStartElement(XmlRoot);

            AppendInnerElements(writer, outputDefinition);

            writer.WriteEndElement();
        }
    }
}
