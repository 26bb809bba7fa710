using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// Reads values of direct child elements and attributes and writes them back. Booleans are
    /// written as "1"/"0" and read from "1"/"0"/"true"/"false"; numbers and dates use the invariant
    /// XML forms. A missing value gives the default, or the Exceptions factory when no default is
    /// given. The factories give WorkstepConfigurationParserException until the host sets its own
    /// (SspWorkstepConfigurationParser.Configure).
    /// </summary>
    public static class WorkstepConfigurationParser
    {
        #region Exception factories

        public static class Exceptions
        {
            public static Func<Exception> InvalidConfigurationProvidedMustNotBeNull = () => Error("The configuration must not be null.");
            public static Func<string, Exception> ConfigurationIsMissingRequiredXmlElement = (elementName) => Error("The configuration is missing the required element '" + elementName + "'.");
            public static Func<string, string, Exception> InvalidConfigUnableToGetValueOfElement = (elementName, dataType) => Error("Unable to get the value of element '" + elementName + "' as " + dataType + ".");
            public static Func<string, Exception> InvalidConfigUnableCannotBeNegative = (elementName) => Error("The value of element '" + elementName + "' cannot be negative.");
            public static Func<string, int, int, Exception> ConfigurationHasToInBetween = (elementName, minValue, maxValue) => Error("The value of element '" + elementName + "' has to be between " + minValue + " and " + maxValue + ".");
            public static Func<string, Exception> InvalidConfigUnableToGetAttribute = (attrName) => Error("Unable to get the attribute '" + attrName + "'.");
            public static Func<string, string, Exception> InvalidConfigUnableToGetValueOfAttribute = (attrName, dataType) => Error("Unable to get the value of attribute '" + attrName + "' as " + dataType + ".");
            public static Func<string, Type, Exception> InvalidConfigEnumValueIsNotDefinedInType = (value, enumType) => Error("The value '" + value + "' is not defined in " + enumType + ".");
            public static Func<string, string, string, Exception> NoResourceUriForFieldIdCheck = (fieldId, providerIdentifier, method) => Error("No resource uri for the field id '" + fieldId + "' of the check (" + method + " " + providerIdentifier + ").");
            public static Func<string, string, string, Exception> NoResourceUriForFieldIdOverwrite = (fieldId, providerIdentifier, method) => Error("No resource uri for the field id '" + fieldId + "' of the overwrite (" + method + " " + providerIdentifier + ").");
            public static Func<string, string, Exception> ResourceUriFieldIdentifierMustBeUnique = (providerIdentifier, fieldId) => Error("The resource uri field identifier '" + fieldId + "' must be unique (" + providerIdentifier + ").");
            public static Func<Exception> PageNumberHasToBePresentWhenAllPagesAndAllDocumentsAreFalse = () => Error("The page number has to be present when all pages and all documents are false.");
            public static Func<string, Exception> ConfigMustNotBeNull = (elementName) => Error("The configuration '" + elementName + "' must not be null.");
            public static Func<string, Exception> UnknownFinalizeAction = (finalizeAction) => Error("Unknown finalize action '" + finalizeAction + "'.");
            public static Func<string, Exception> SignatureHasMoreThanOnePreferredSigType = (sigId) => Error("The signature '" + sigId + "' has more than one preferred signature type.");
            public static Func<string, Exception> AllowedSignatureTypesElementIsMissing = (sigId) => Error("The allowed signature types element of signature '" + sigId + "' is missing.");
            public static Func<string, Exception> ArgumentMustNotBeNullOrEmpty = (argName) => new ArgumentNullException(argName);
            public static Func<string, Exception, Exception> InvalidInputValidationConfigurationProvidedForTextBox = (formFieldId, exception) => Error("Invalid input validation configuration for the text box '" + formFieldId + "'.", exception);
            public static Func<string, Exception> InvalidInputValidationConfigurationProvidedForTextBoxNotSupportInCombinationWithMaxLength = (formFieldId) => Error("The input validation of the text box '" + formFieldId + "' is not supported in combination with a maximum length.");
            public static Func<string, Exception> InputValidationTypeUnknown = (type) => Error("Unknown input validation type '" + type + "'.");
            public static Func<string, Exception> InvalidInputValidationTypeProvided = (type) => Error("Invalid input validation type '" + type + "'.");
            public static Func<string, Exception> RequiredNodeFormatNotSpecifiedForInputValidationType = (type) => Error("The required format node is not specified for the input validation type '" + type + "'.");
            public static Func<string, string, Exception> NodeNotAllowedForInputValidationType = (nodeName, type) => Error("The node '" + nodeName + "' is not allowed for the input validation type '" + type + "'.");
            public static Func<string, Exception> InputValidationFormatConfiguredWhichIsNotAllowedForType = (type) => Error("A format is configured which is not allowed for the input validation type '" + type + "'.");
            public static Func<string, Exception> NoInputValidationFormatConfiguredWhichIsRequiredForType = (type) => Error("No format is configured which is required for the input validation type '" + type + "'.");
            public static Func<Exception> InitialValueDoesNotMatchTheInputValidationConfiguredForThisField = () => Error("The initial value does not match the input validation configured for this field.");
            public static Func<string, Exception> CouldNotParseRangeFromAttribute = (rangeFrom) => Error("Could not parse the range from attribute '" + rangeFrom + "'.");
            public static Func<string, Exception> CouldNotParseRangeToAttribute = (rangeTo) => Error("Could not parse the range to attribute '" + rangeTo + "'.");
            public static Func<Exception> InputValidationRangeAttributeNotSpecifiedInCorrectOrder = () => Error("The range attributes of the input validation are not specified in the correct order.");
            public static Func<string, string, Exception> RangeFromMustBeSmallerThanRangeTo = (rangeFrom, rangeTo) => Error("The range from '" + rangeFrom + "' must be smaller than the range to '" + rangeTo + "'.");
            public static Func<string, string, Exception> InputNotValidForTypeMakeSureLanguageIsInstalled = (input, type) => Error("The input '" + input + "' is not valid for the type '" + type + "'. Make sure the language is installed.");
            public static Func<string, string, Exception> InputDoesNotMatchRangeFromAttribute = (input, rangeFrom) => Error("The input '" + input + "' is below the range from '" + rangeFrom + "'.");
            public static Func<string, string, Exception> InputDoesNotMatchRangeToAttribute = (input, rangeTo) => Error("The input '" + input + "' is above the range to '" + rangeTo + "'.");
            public static Func<string, string, Exception> InputNotValidForType = (input, type) => Error("The input '" + input + "' is not valid for the type '" + type + "'.");
            public static Func<Exception> TwelveHourTimeFormatMustIncludeAmPmDesignator = () => Error("A twelve hour time format must include the AM/PM designator.");
            public static Func<Exception> UsingTheRangeAttributeRequiresToUseCounterpart = () => Error("Using a range attribute requires its counterpart.");
            public static Func<string, Exception> ArgumentOutOfRange = (argName) => new ArgumentOutOfRangeException(argName);
            public static Func<FormFilling.InputValidationNumber.SeparatorTypes, Exception> SeparatorTypeNotSupported = (separatorType) => new InvalidOperationException("The separator type '" + separatorType + "' is not supported.");
            public static Func<string, string, Exception> InvalidConfigurationAttributeMustBeSpecified = (type, attrName) => Error("The attribute '" + attrName + "' must be specified for the type '" + type + "'.");
            public static Func<string, int, Exception> ValueForAttrDecimalPlacesNotAllowed = (type, decimalPlaces) => Error("The value " + decimalPlaces + " for decimal places is not allowed for the type '" + type + "'.");
            public static Func<string, string, string, Exception> InvalidInputFormatUnknownValueForAttribute = (type, value, attrName) => Error("Unknown value '" + value + "' for the attribute '" + attrName + "' of the type '" + type + "'.");
            public static Func<string, string, string, Exception> InvalidInputFormatValueForAttributeNotSupported = (type, value, attrName) => Error("The value '" + value + "' for the attribute '" + attrName + "' of the type '" + type + "' is not supported.");
            public static Func<string, string, string, Exception> InvalidInputFormatAttributeValuesMustBeDifferent = (type, attrNameA, attrNameB) => Error("The attributes '" + attrNameA + "' and '" + attrNameB + "' of the type '" + type + "' must be different.");
            public static Func<string, int, Exception> InvalidInputFormatAttributeDecimalSeparatorRequired = (type, decimalPlaces) => Error("A decimal separator is required for " + decimalPlaces + " decimal places of the type '" + type + "'.");
            public static Func<string, Exception> InvalidInputFormatAttributeSymbolLocationRequired = (type) => Error("The symbol location is required for the type '" + type + "'.");
            public static Func<Exception> ConfigurationDoesNotAllowNotificationEventsNotToSendAndNotificationEventsToSend = () => Error("The configuration does not allow notification events not to send together with notification events to send.");
            public static Func<string, Exception> NotificationEventDoesNotExist = (name) => Error("The notification event '" + name + "' does not exist.");
            public static Func<string, Exception> InvalidAuthenticationOverwrite = (name) => Error("Invalid authentication overwrite '" + name + "'.");

            private static Exception Error(string message, Exception innerException = null)
            {
                return new WorkstepConfigurationParserException(message, innerException);
            }
        }

        public static class Lazy
        {
            /// <summary>
            /// Tells LazyElement whether the exception thrown by the element's constructor is
            /// rethrown in place of the TargetInvocationException.
            /// </summary>
            public static Func<TargetInvocationException, bool> ThrowInnerException = e => e.InnerException is WorkstepConfigurationParserException;
        }

        #endregion

        #region Nodes

        /// <summary>
        /// A missing node gives null; HasNode tells whether it is there.
        /// </summary>
        public static XElement GetNode(this XElement root, string nodeName)
        {
            return root?.Element(nodeName);
        }

        /// <summary>
        /// A null root gives null when ignoreException is set, else the factory's exception.
        /// </summary>
        public static IEnumerable<XElement> GetNodes(this XElement root, string nodeName, bool ignoreException = false)
        {
            if (root == null)
            {
                if (ignoreException)
                {
                    return null;
                }
                throw Exceptions.ConfigMustNotBeNull(nodeName);
            }
            return root.Elements(nodeName);
        }

        public static XElement GetChildNode(this XElement root)
        {
            return root?.Elements().FirstOrDefault();
        }

        public static bool HasNode(this XElement root, string nodeName)
        {
            return root?.Element(nodeName) != null;
        }

        #endregion

        #region Element values

        /// <summary>
        /// A missing element gives null; a null root gives null when ignoreException is set,
        /// else the factory's exception.
        /// </summary>
        public static string GetValue(this XElement root, string nodeName, bool ignoreException = false)
        {
            if (root == null && !ignoreException)
            {
                throw Exceptions.InvalidConfigurationProvidedMustNotBeNull();
            }
            return root?.Element(nodeName)?.Value;
        }

        public static string GetValue(this XElement root, string nodeName, string defaultValue)
        {
            return root?.Element(nodeName)?.Value ?? defaultValue;
        }

        public static string GetValueWithDefault(this XElement element, string defaultValue)
        {
            return element?.Value ?? defaultValue;
        }

        public static int? GetNullableIntValue(this XElement root, string nodeName, int? defaultValue = null, bool ignoreException = false)
        {
            string value = GetRequiredValue(root, nodeName, defaultValue.HasValue || ignoreException);
            return value == null ? defaultValue : Parse(value, nodeName, "int", XmlConvert.ToInt32, Exceptions.InvalidConfigUnableToGetValueOfElement);
        }

        public static int GetIntValue(this XElement root, string nodeName, int? defaultValue = null)
        {
            string value = GetRequiredValue(root, nodeName, defaultValue.HasValue);
            return value == null ? defaultValue.Value : Parse(value, nodeName, "int", XmlConvert.ToInt32, Exceptions.InvalidConfigUnableToGetValueOfElement);
        }

        public static int GetPositiveIntValue(this XElement root, string nodeName, int? defaultValue = null)
        {
            int value = GetIntValue(root, nodeName, defaultValue);
            if (value < 0)
            {
                throw Exceptions.InvalidConfigUnableCannotBeNegative(nodeName);
            }
            return value;
        }

        public static int GetIntValueInBetween(this XElement root, string nodeName, int lowerBound, int upperBound)
        {
            int value = GetIntValue(root, nodeName);
            if (value < lowerBound || value > upperBound)
            {
                throw Exceptions.ConfigurationHasToInBetween(nodeName, lowerBound, upperBound);
            }
            return value;
        }

        public static int GetIntValue(this XElement element, int defaultValue)
        {
            return element == null ? defaultValue : Parse(element.Value, element.Name.LocalName, "int", XmlConvert.ToInt32, Exceptions.InvalidConfigUnableToGetValueOfElement);
        }

        public static long GetLongValue(this XElement root, string nodeName)
        {
            return Parse(GetRequiredValue(root, nodeName, false), nodeName, "long", XmlConvert.ToInt64, Exceptions.InvalidConfigUnableToGetValueOfElement);
        }

        public static float GetFloatValue(this XElement root, string nodeName, float? defaultValue = null)
        {
            string value = GetRequiredValue(root, nodeName, defaultValue.HasValue);
            return value == null ? defaultValue.Value : Parse(value, nodeName, "float", XmlConvert.ToSingle, Exceptions.InvalidConfigUnableToGetValueOfElement);
        }

        public static double GetDoubleValue(this XElement root, string nodeName, double? defaultValue = null)
        {
            string value = GetRequiredValue(root, nodeName, defaultValue.HasValue);
            return value == null ? defaultValue.Value : Parse(value, nodeName, "double", XmlConvert.ToDouble, Exceptions.InvalidConfigUnableToGetValueOfElement);
        }

        public static bool? GetNullableBoolValue(this XElement root, string nodeName, bool? defaultValue = null, bool ignoreException = false)
        {
            string value = GetRequiredValue(root, nodeName, defaultValue.HasValue || ignoreException);
            return value == null ? defaultValue : Parse(value, nodeName, "bool", ToBool, Exceptions.InvalidConfigUnableToGetValueOfElement);
        }

        public static bool GetBoolValue(this XElement root, string nodeName, bool? defaultValue = null)
        {
            string value = GetRequiredValue(root, nodeName, defaultValue.HasValue);
            return value == null ? defaultValue.Value : Parse(value, nodeName, "bool", ToBool, Exceptions.InvalidConfigUnableToGetValueOfElement);
        }

        public static bool GetBoolValue(string value)
        {
            return Parse(value, value, "bool", ToBool, Exceptions.InvalidConfigUnableToGetValueOfElement);
        }

        public static bool GetBoolValue(string value, bool defaultValue)
        {
            return string.IsNullOrEmpty(value) ? defaultValue : GetBoolValue(value);
        }

        public static bool GetBoolValue(this XElement element, bool defaultValue)
        {
            return element == null ? defaultValue : GetBoolValue(element.Value, defaultValue);
        }

        /// <summary>
        /// A missing element gives the default marked as not set in the XML.
        /// </summary>
        public static ParsedValue<bool> GetBoolParsedValue(this XElement element, bool defaultValue)
        {
            return element == null ? new ParsedValue<bool>(defaultValue, true) : new ParsedValue<bool>(GetBoolValue(element.Value));
        }

        /// <summary>
        /// With a default, a missing or unreadable date gives the default.
        /// </summary>
        public static DateTime GetDateTimeValue(this XElement element, string nodeName, DateTime? defaultValue = null)
        {
            string value = GetRequiredValue(element, nodeName, defaultValue.HasValue);
            return value == null ? defaultValue.Value : ToDateTime(value, nodeName, defaultValue, Exceptions.InvalidConfigUnableToGetValueOfElement);
        }

        #endregion

        #region Attribute values

        public static bool TryGetAttributeValue(this XElement root, string attributeName, out string result)
        {
            result = root?.Attribute(attributeName)?.Value;
            return result != null;
        }

        /// <summary>
        /// A missing attribute gives null; a null root gives the factory's exception.
        /// </summary>
        public static string GetAttributeValue(this XElement root, string attributeName)
        {
            if (root == null)
            {
                throw Exceptions.InvalidConfigUnableToGetAttribute(attributeName);
            }
            return root.Attribute(attributeName)?.Value;
        }

        public static string GetAttributeValue(this XElement root, string attributeName, string defaultValue)
        {
            string result;
            return TryGetAttributeValue(root, attributeName, out result) ? result : defaultValue;
        }

        public static int GetAttributeIntValue(this XElement root, string attributeName, int? defaultValue = null)
        {
            string value = GetRequiredAttributeValue(root, attributeName, defaultValue.HasValue);
            return value == null ? defaultValue.Value : Parse(value, attributeName, "int", XmlConvert.ToInt32, Exceptions.InvalidConfigUnableToGetValueOfAttribute);
        }

        public static bool GetAttributeBoolValue(this XElement root, string attributeName, bool? defaultValue = null)
        {
            string value = GetRequiredAttributeValue(root, attributeName, defaultValue.HasValue);
            return value == null ? defaultValue.Value : Parse(value, attributeName, "bool", ToBool, Exceptions.InvalidConfigUnableToGetValueOfAttribute);
        }

        public static float GetAttributeFloatValue(this XElement root, string attributeName, float? defaultValue = null)
        {
            string value = GetRequiredAttributeValue(root, attributeName, defaultValue.HasValue);
            return value == null ? defaultValue.Value : Parse(value, attributeName, "float", XmlConvert.ToSingle, Exceptions.InvalidConfigUnableToGetValueOfAttribute);
        }

        /// <summary>
        /// With a default, a missing or unreadable date gives the default.
        /// </summary>
        public static DateTime GetAttributeDateTimeValue(this XElement root, string attributeName, DateTime? defaultValue = null)
        {
            string value = GetRequiredAttributeValue(root, attributeName, defaultValue.HasValue);
            return value == null ? defaultValue.Value : ToDateTime(value, attributeName, defaultValue, Exceptions.InvalidConfigUnableToGetValueOfAttribute);
        }

        public static T GetAttributeEnumValue<T>(this XElement root, string attributeName, T? defaultValue = null) where T : struct
        {
            string value = GetRequiredAttributeValue(root, attributeName, defaultValue.HasValue);
            return value == null ? defaultValue.Value : EnumParse<T>(value, true);
        }

        #endregion

        #region Enums

        /// <summary>
        /// Names and numbers are accepted; a value the type does not define throws.
        /// </summary>
        public static object EnumParse(Type type, string value, bool ignoreCase)
        {
            object result;
            try
            {
                result = Enum.Parse(type, value?.Trim() ?? string.Empty, ignoreCase);
            }
            catch (ArgumentException)
            {
                throw Exceptions.InvalidConfigEnumValueIsNotDefinedInType(value, type);
            }
            if (!type.IsDefined(typeof(FlagsAttribute), false) && !Enum.IsDefined(type, result))
            {
                throw Exceptions.InvalidConfigEnumValueIsNotDefinedInType(value, type);
            }
            return result;
        }

        public static T EnumParse<T>(string value, bool ignoreCase) where T : struct
        {
            return (T)EnumParse(typeof(T), value, ignoreCase);
        }

        #endregion

        #region Writing

        public static void WriteAttribute(this XmlWriter writer, string attributeName, int attributeValue)
        {
            writer.WriteAttributeString(attributeName, XmlConvert.ToString(attributeValue));
        }

        public static void WriteAttribute(this XmlWriter writer, string attributeName, float attributeValue)
        {
            writer.WriteAttributeString(attributeName, XmlConvert.ToString(attributeValue));
        }

        public static void WriteAttribute(this XmlWriter writer, string attributeName, bool attributeValue)
        {
            writer.WriteAttributeString(attributeName, attributeValue ? "1" : "0");
        }

        public static void WriteElement(this XmlWriter writer, string tagName, string tagValue)
        {
            writer.WriteElementString(tagName, tagValue);
        }

        public static void WriteElement(this XmlWriter writer, string tagName, double tagValue)
        {
            writer.WriteElementString(tagName, XmlConvert.ToString(tagValue));
        }

        public static void WriteElement(this XmlWriter writer, string tagName, float tagValue)
        {
            writer.WriteElementString(tagName, XmlConvert.ToString(tagValue));
        }

        public static void WriteElement(this XmlWriter writer, string tagName, long tagValue)
        {
            writer.WriteElementString(tagName, XmlConvert.ToString(tagValue));
        }

        public static void WriteElement(this XmlWriter writer, string tagName, int tagValue)
        {
            writer.WriteElementString(tagName, XmlConvert.ToString(tagValue));
        }

        public static void WriteElement(this XmlWriter writer, string tagName, DateTime timeValue)
        {
            writer.WriteElementString(tagName, XmlConvert.ToString(timeValue, XmlDateTimeSerializationMode.Utc));
        }

        public static void WriteElement(this XmlWriter writer, string tagName, bool tagValue)
        {
            writer.WriteElementString(tagName, tagValue ? "1" : "0");
        }

        public static void WriteElement(this XmlWriter writer, string tagName, byte[] tagValue)
        {
            writer.WriteElementString(tagName, tagValue == null ? null : Convert.ToBase64String(tagValue));
        }

        public static void WriteCData(this XmlWriter writer, string tagName, string tagValue)
        {
            writer.WriteStartElement(tagName);
            writer.WriteCData(tagValue);
            writer.WriteEndElement();
        }

        public static void WriteDateTimeAttribute(this XmlWriter writer, string tagName, DateTime timeValue)
        {
            writer.WriteAttributeString(tagName, XmlConvert.ToString(timeValue, XmlDateTimeSerializationMode.Utc));
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Value of an attribute that has to be there unless a default is given.
        /// </summary>
        private static string GetRequiredAttributeValue(XElement root, string attributeName, bool optional)
        {
            string value = root?.Attribute(attributeName)?.Value;
            if (value == null && !optional)
            {
                throw Exceptions.InvalidConfigUnableToGetAttribute(attributeName);
            }
            return value;
        }

        /// <summary>
        /// Value of a child that has to be there unless a default is given.
        /// </summary>
        private static string GetRequiredValue(XElement root, string nodeName, bool optional)
        {
            string value = root?.Element(nodeName)?.Value;
            if (value == null && !optional)
            {
                throw Exceptions.ConfigurationIsMissingRequiredXmlElement(nodeName);
            }
            return value;
        }

        private static bool ToBool(string value)
        {
            switch (value.Trim().ToLowerInvariant())
            {
                case "1":
                case "true":
                    return true;
                case "0":
                case "false":
                    return false;
                default:
                    throw new FormatException();
            }
        }

        private static DateTime ToDateTime(string value, string name, DateTime? defaultValue, Func<string, string, Exception> error)
        {
            try
            {
                return XmlConvert.ToDateTime(value.Trim(), XmlDateTimeSerializationMode.Utc);
            }
            catch (FormatException) when (defaultValue.HasValue)
            {
                return defaultValue.Value;
            }
            catch (FormatException)
            {
                throw error(name, "DateTime");
            }
        }

        private static T Parse<T>(string value, string name, string dataType, Func<string, T> parse, Func<string, string, Exception> error)
        {
            try
            {
                return parse(value?.Trim() ?? throw new FormatException());
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                throw error(name, dataType);
            }
        }

        #endregion
    }
}
