/*
 * A catalogue of ready-made log messages for the error conditions of the workstep controller
 * types: configuration parsing, form-field input validation, document and page references,
 * signature types and OAuth resource fields. Each member calls Create with a fixed message code,
 * usually an application name, and zero or more (key, value) pairs that carry the offending values
 * as strings. Conditions without parameters are static fields built once, the first time the class
 * is used. Conditions with parameters are static methods that build a fresh message on every call.
 * The class holds no state beyond those shared fields.
 */
using Quatevio.Ssp.Common.Log;
using quatevio.Sdk.Log4Net;
using static quateza.WorkstepController.Types.FormFilling.InputValidationNumber;
namespace quateza.WorkstepController.Types.Log
{
    /// <summary>
    /// Abstract, and apart from its constructor every member is static, so callers never create an
    /// instance and only use the returned QuatevioLogMessage values.
    /// </summary>
    public abstract class WscTypesExceptionLogMessage: ImmutableQuatevioLogMessage
    {
        /// <summary>
        /// Protected and empty, so the class can be derived from but not constructed directly,
        /// which keeps it a holder of static factories.
        /// </summary>
        protected WscTypesExceptionLogMessage()
        {

        }

        /// <summary>
        /// Static field initialisers run once, so every caller gets the same message instance,
        /// carrying only its code and the application name and no key-value context.
        /// </summary>
        public static QuatevioLogMessage AdhocWorkstepConfigurationRootRequiresSigTemplateRoot = Create("QuatezaWsc4TypesError211",
            WorkstepControllerApplication.NAME);
        public static QuatevioLogMessage AdhocWorkstepConfigurationCannotContainSigTemplateAndDefaultWidthHeight = Create("QuatezaWsc4TypesError124",
            WorkstepControllerApplication.NAME);
        public static QuatevioLogMessage ErrorWhileParsingAuditTrailEvent = Create("QuatezaWsc4TypesError122",WorkstepControllerApplication.NAME);
        /// <summary>
        /// Like the other parameterless fields, nothing about the offending configuration is
        /// attached, so the code alone has to identify the conflicting notification event settings.
        /// </summary>
        public static QuatevioLogMessage ConfigurationDoesNotAllowNotificationEventsNotToSendAndNotificationEventsToSend = Create("QuatezaWsc4TypesError121",
            WorkstepControllerApplication.NAME);
        public static QuatevioLogMessage InitialValueDoesNotMatchTheInputValidationConfiguredForThisField = Create("QuatezaWsc4TypesError118",
            WorkstepControllerApplication.NAME);
        public static QuatevioLogMessage InputValidationRangeAttributeNotSpecifiedInCorrectOrder = Create("QuatezaWsc4TypesError113",
            WorkstepControllerApplication.NAME);
        public static QuatevioLogMessage TwelveHourTimeFormatMustIncludeAmPmDesignator = Create("QuatezaWsc4TypesError112", WorkstepControllerApplication.NAME);
        public static QuatevioLogMessage UsingTheRangeAttributeRequiresToUseCounterpart = Create("QuatezaWsc4TypesError85", WorkstepControllerApplication.NAME);
        public static QuatevioLogMessage EitherTaskIdOrProviderMustBeSet = Create("QuatezaWsc4TypesError110", WorkstepControllerApplication.NAME);
        public static QuatevioLogMessage PageNumberHasToBePresentWhenAllPagesAndAllDocumentsAreFalse = Create("QuatezaWsc4TypesError97", WorkstepControllerApplication.NAME);

        /// <summary>
        /// The configuration name is attached under the ConfigName key, so one code covers invalid
        /// input in any named configuration.
        /// </summary>
        public static QuatevioLogMessage InvalidConfigurationProvided(string configName)
        {
            return Create("QuatezaWsc4TypesError1", WorkstepControllerApplication.NAME, (CommonLogKeys.ConfigName, configName));
        }
        /// <summary>
        /// An expression-bodied property rather than a field, so each read calls Create again and
        /// returns a new message instead of a shared instance.
        /// </summary>
        public static QuatevioLogMessage InvalidConfigurationProvidedMustNotBeNull => Create("QuatezaWsc4TypesError89",
            WorkstepControllerApplication.NAME);

        public static QuatevioLogMessage NodeHasToBeSet(string configName)
        {
            return Create("QuatezaWsc4TypesError90", WorkstepControllerApplication.NAME, (CommonLogKeys.ConfigName, configName));
        }

        /// <summary>
        /// Create receives only the code and one pair here, with no application name, unlike the
        /// neighbouring factories.
        /// </summary>
        public static QuatevioLogMessage ErrorOnParsingConfigRootNodeInvalid(string configName)
        {
            return Create("QuatezaWsc4TypesError91",(CommonLogKeys.ConfigName, configName));
        }

        public static QuatevioLogMessage NotificationEventDoesNotExist(string notificationEvent)
        {
            return Create("QuatezaWsc4TypesError98", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.NotificationEvent, notificationEvent));
        }

        /// <summary>
        /// The rejected batch id is attached as given under the BatchId key.
        /// </summary>
        public static QuatevioLogMessage InternalWebCallsDoNotAllowBatchId(string batchId)
        {
            return Create("QuatezaWsc4TypesError100", WorkstepControllerApplication.NAME, (CommonLogKeys.BatchId, batchId));
        }

        /// <summary>
        /// Like the root-node factory above, this passes no application name, only the code and the
        /// colour value that could not be read.
        /// </summary>
        public static QuatevioLogMessage InvalidColorProvided(string colorValue)
        {
            return Create("QuatezaWsc4TypesError103",(CommonLogKeys.ColorValue, colorValue));
        }

        public static QuatevioLogMessage UnknownFinalizeAction(string finalizeAction)
        {
            return Create("QuatezaWsc4TypesError107", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.FinalizeAction, finalizeAction));
        }

        public static QuatevioLogMessage InvalidInputValidationTypeProvided(string inputValidationType)
        {
            return Create("QuatezaWsc4TypesError108", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationType, inputValidationType));
        }

        public static QuatevioLogMessage RequiredNodeFormatNotSpecifiedForInputValidationType(string inputValidationType)
        {
            return Create("QuatezaWsc4TypesError116", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationType, inputValidationType));
        }

        /// <summary>
        /// The offending node name is stored under the ConfigName key, beside the validation type,
        /// so both appear in the message.
        /// </summary>
        public static QuatevioLogMessage NodeNotAllowedForInputValidationType(string nodeName, string inputValidationType)
        {
            return Create("QuatezaWsc4TypesError117", WorkstepControllerApplication.NAME,(CommonLogKeys.ConfigName,nodeName), (WscLogKeys.Keys.InputValidationType, inputValidationType));
        }

        public static QuatevioLogMessage InputValidationFormatConfiguredWhichIsNotAllowedForType(string inputValidationType)
        {
            return Create("QuatezaWsc4TypesError119", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationType, inputValidationType));
        }

        public static QuatevioLogMessage NoInputValidationFormatConfiguredWhichIsRequiredForType(string inputValidationType)
        {
            return Create("QuatezaWsc4TypesError120", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationType, inputValidationType));
        }

        public static QuatevioLogMessage InputValidationTypeUnknown(string inputValidationType)
        {
            return Create("QuatezaWsc4TypesError123", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationType, inputValidationType));
        }

        /// <summary>
        /// Both bounds are passed as the raw strings they were read as, so a range of "10" to "5"
        /// shows up exactly as configured.
        /// </summary>
        public static QuatevioLogMessage RangeFromMustBeSmallerThanRangeTo(string inputValidationRangeFrom, string inputValidationRangeTo)
        {
            return Create("QuatezaWsc4TypesError144", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationRangeFrom, inputValidationRangeFrom),
                (WscLogKeys.Keys.InputValidationRangeTo, inputValidationRangeTo));
        }

        /// <summary>
        /// Receives the attribute text that failed to parse, not a parsed number, because a parsed
        /// number does not exist at this point; the To variant below mirrors it with its own code
        /// and key.
        /// </summary>
        public static QuatevioLogMessage CouldNotParseRangeFromAttribute(string rangeFromAsString)
        {
            return Create("QuatezaWsc4TypesError155", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationRangeFrom, rangeFromAsString));
        }
        public static QuatevioLogMessage CouldNotParseRangeToAttribute(string rangeToAsString)
        {
            return Create("QuatezaWsc4TypesError156", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationRangeTo, rangeToAsString));
        }

        /// <summary>
        /// SeparatorTypes is usable unqualified through the static import of InputValidationNumber;
        /// ToString yields the enum member name, which becomes the logged value.
        /// </summary>
        public static QuatevioLogMessage SeparatorTypeNotSupported(SeparatorTypes separatorType)
        {
            return Create("QuatezaWsc4TypesError158", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.SeparatorType, separatorType.ToString()));
        }

        /// <summary>
        /// Records which attribute a given validation type requires, pairing the type under
        /// InputValidationType with the name under AttributeName.
        /// </summary>
        public static QuatevioLogMessage InvalidConfigurationAttributeMustBeSpecified(string inputValidationType, string attributeName)
        {
            return Create("QuatezaWsc4TypesError159", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationType, inputValidationType),
                (CommonLogKeys.AttributeName, attributeName));
        }

        /// <summary>
        /// The integer decimal-places count is turned into a string and stored under the
        /// InputValidationInput key, so 3 is logged as "3".
        /// </summary>
        public static QuatevioLogMessage ValueForAttrDecimalPlacesNotAllowed(string inputValidationType, int decimalPlaces)
        {
            return Create("QuatezaWsc4TypesError161", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationType, inputValidationType), (WscLogKeys.Keys.InputValidationInput, decimalPlaces.ToString()));
        }

        /// <summary>
        /// Three pairs are attached: the validation type, the rejected input value and the
        /// attribute it was given for.
        /// </summary>
        public static QuatevioLogMessage InvalidInputFormatUnknownValueForAttribute(string inputValidationType, string inputValidationInput, string attributeName)
        {
            return Create("QuatezaWsc4TypesError162", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationType, inputValidationType), (WscLogKeys.Keys.InputValidationInput, inputValidationInput), (CommonLogKeys.AttributeName, attributeName));
        }

        public static QuatevioLogMessage InvalidInputFormatValueForAttributeNotSupported(string inputValidationType, string inputValidationInput, string attributeName)
        {
            return Create("QuatezaWsc4TypesError163", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationType, inputValidationType), (WscLogKeys.Keys.InputValidationInput, inputValidationInput), (CommonLogKeys.AttributeName, attributeName));
        }

        /// <summary>
        /// Takes the same inputs and uses the same keys as the decimal-places message above, with
        /// its own code, so a count of 2 is again logged as "2".
        /// </summary>
        public static QuatevioLogMessage InvalidInputFormatAttributeDecimalSeparatorRequired(string inputValidationType, int decimalPlaces)
        {
            return Create("QuatezaWsc4TypesError166", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationType, inputValidationType), (WscLogKeys.Keys.InputValidationInput, decimalPlaces.ToString()));
        }
        public static QuatevioLogMessage InvalidInputFormatAttributeSymbolLocationRequired(string inputValidationType)
        {
            return Create("QuatezaWsc4TypesError167", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationType, inputValidationType));
        }
        public static QuatevioLogMessage InvalidInputFormatAttributeValuesMustBeDifferent(string inputValidationType, string attributeNameA, string attributeNameB)
        {
            return Create("QuatezaWsc4TypesError168", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationType, inputValidationType),(CommonLogKeys.AttributeName, attributeNameA), (CommonLogKeys.AttributeName, attributeNameB));
        }
        /// <summary>
        /// Identifies the text box by its form field id only; the combination with a maximum length
        /// has its own code below.
        /// </summary>
        public static QuatevioLogMessage InvalidInputValidationConfigurationProvidedForTextBox(string formFieldId)
        {
            return Create("QuatezaWsc4TypesError171", WorkstepControllerApplication.NAME, (CommonLogKeys.FormFieldId, formFieldId));
        }

        public static QuatevioLogMessage InvalidInputValidationConfigurationProvidedForTextBoxNotSupportInCombinationWithMaxLength(string id)
        {
            return Create("QuatezaWsc4TypesError172", WorkstepControllerApplication.NAME,
                (CommonLogKeys.FormFieldId, id));
        }

        /// <summary>
        /// From here the codes carry no "Error" infix. This message and the plain
        /// InputNotValidForType below take the same two values in the same order and differ only in
        /// code.
        /// </summary>
        public static QuatevioLogMessage InputNotValidForTypeMakeSureLanguageIsInstalled(string inputValidationInput, string inputValidationType)
        {
            return Create("QuatezaWsc4Types620", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationInput, inputValidationInput), (WscLogKeys.Keys.InputValidationType, inputValidationType));
        }

        /// <summary>
        /// Pairs the rejected input with the lower bound string it was checked against; the next
        /// factory does the same for the upper bound.
        /// </summary>
        public static QuatevioLogMessage InputDoesNotMatchRangeFromAttribute(string inputValidationInput, string rangeFromAsString)
        {
            return Create("QuatezaWsc4Types621", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationInput, inputValidationInput), (WscLogKeys.Keys.InputValidationRangeFrom, rangeFromAsString));
        }

        public static QuatevioLogMessage InputDoesNotMatchRangeToAttribute(string inputValidationInput, string rangeToAsString)
        {
            return Create("QuatezaWsc4Types622", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationInput, inputValidationInput), (WscLogKeys.Keys.InputValidationRangeTo, rangeToAsString));
        }

        public static QuatevioLogMessage InputNotValidForType(string inputValidationInput, string inputValidationType)
        {
            return Create("QuatezaWsc4Types623", WorkstepControllerApplication.NAME, (WscLogKeys.Keys.InputValidationInput, inputValidationInput), (WscLogKeys.Keys.InputValidationType, inputValidationType));
        }

        /// <summary>
        /// The form field id and the document reference number are both attached, with the number
        /// converted to text, so field "tb1" in document 2 logs "tb1" and "2".
        /// </summary>
        public static QuatevioLogMessage InputValidationFailedForId(string textBodId, int docRefNumber)
        {
            return Create("QuatezaWsc4Types630", WorkstepControllerApplication.NAME,(CommonLogKeys.FormFieldId, textBodId), (CommonLogKeys.DocRefNumber, docRefNumber.ToString()));
        }

        /// <summary>
        /// A missing page number becomes a null value under PageNumber instead of a text, while 7
        /// becomes "7"; the element id and document reference number are always attached.
        /// </summary>
        public static QuatevioLogMessage PageDoesNotExistInDocument(int? pageNumber, string elementId, int docRefNumber)
        {
            return Create("QuatezaWsc4Types640", WorkstepControllerApplication.NAME, (CommonLogKeys.PageNumber, pageNumber.HasValue ? pageNumber.Value.ToString() : null), (CommonLogKeys.ElementId, elementId),(CommonLogKeys.DocRefNumber, docRefNumber.ToString()));
        }

        public static QuatevioLogMessage SignatureHasMoreThanOnePreferredSigType(string sigId)
        {
            return Create("QuatezaWsc4Types485", WorkstepControllerApplication.NAME, (CommonLogKeys.SignatureId, sigId));
        }

        /// <summary>
        /// This and the next two OAuth-related factories use the application name NAME_XSP4 instead
        /// of NAME.
        /// </summary>
        public static QuatevioLogMessage NoResourceUriForFieldIdCheck(string oAuthCheckFieldId, string oAuthProviderIdentifier, string authenticationMethod)
        {
            return Create("QuatezaWsc4Types485", WorkstepControllerApplication.NAME_XSP4, (WscLogKeys.Keys.OAuthCheckFieldId, oAuthCheckFieldId), (WscLogKeys.Keys.OAuthProviderIdentifier, oAuthProviderIdentifier), (WscLogKeys.Keys.AuthenticationMethod, authenticationMethod));
        }

        public static QuatevioLogMessage NoResourceUriForFieldIdOverwrite(string oAuthCheckFieldId, string oAuthProviderIdentifier, string authenticationMethod)
        {
            return Create("QuatezaWsc4Types486", WorkstepControllerApplication.NAME_XSP4, (WscLogKeys.Keys.OAuthCheckFieldId, oAuthCheckFieldId), (WscLogKeys.Keys.OAuthProviderIdentifier, oAuthProviderIdentifier), (WscLogKeys.Keys.AuthenticationMethod, authenticationMethod));
        }

        /// <summary>
        /// Records the provider identifier and the field id that occurs more than once, with the
        /// field id under the OAuthCheckFieldId key.
        /// </summary>
        public static QuatevioLogMessage ResourceUriFieldIdentifierMustBeUnique(string oAuthProviderIdentifier, string fieldId)
        {
            return Create("QuatezaWsc4Types474", WorkstepControllerApplication.NAME_XSP4, (WscLogKeys.Keys.OAuthProviderIdentifier, oAuthProviderIdentifier), (WscLogKeys.Keys.OAuthCheckFieldId, fieldId));
        }

        public static QuatevioLogMessage AllowedSignatureTypesElementIsMissing(string sigId)
        {
            return Create("QuatezaWsc4Types695", WorkstepControllerApplication.NAME, (CommonLogKeys.SignatureId, sigId));
        }

        /// <summary>
        /// Forwards to the string overload, so a numeric 5 and the text "5" produce the same code
        /// 701 and the same DocRefNumber value.
        /// </summary>
        public static QuatevioLogMessage TriedToAccessNotExistingDocRefNumber(int docRefNumber)
        {
            return TriedToAccessNotExistingDocRefNumber(docRefNumber.ToString());
        }
        public static QuatevioLogMessage TriedToAccessNotExistingDocRefNumber(string docRefNumber)
        {
            return Create("QuatezaWsc4Types701", WorkstepControllerApplication.NAME, (CommonLogKeys.DocRefNumber, docRefNumber));
        }


        /// <summary>
        /// This group of configuration-reading messages uses the XmlUtils key names for nodes and
        /// attributes rather than ConfigName.
        /// </summary>
        public static QuatevioLogMessage InvalidConfigUnableToGetAttribute(string attributeName)
        {
            return Create("QuatezaWsc4Types369", WorkstepControllerApplication.NAME, (CommonLogKeys.XmlUtilsAttributeName, attributeName));
        }

        /// <summary>
        /// The expected data type is attached next to the node name, so a value that does not read
        /// as the expected type can be traced to its element.
        /// </summary>
        public static QuatevioLogMessage InvalidConfigUnableToGetValueOfElement(string nodeName, string dataType)
        {
            return Create("QuatezaWsc4Types467", WorkstepControllerApplication.NAME, (CommonLogKeys.XmlUtilsNodeName, nodeName), (CommonLogKeys.DataType, dataType));
        }

        public static QuatevioLogMessage InvalidConfigUnableToGetValueOfAttribute(string attributeName, string dataType)
        {
            return Create("QuatezaWsc4Types468", WorkstepControllerApplication.NAME, (CommonLogKeys.XmlUtilsAttributeName, attributeName), (CommonLogKeys.DataType, dataType));
        }

        public static QuatevioLogMessage InvalidConfigUnableCannotBeNegative(string nodeName)
        {
            return Create("QuatezaWsc4Types469", WorkstepControllerApplication.NAME, (CommonLogKeys.XmlUtilsNodeName, nodeName));
        }

        /// <summary>
        /// Only the missing element's name is recorded, under the XmlUtilsNodeName key.
        /// </summary>
        public static QuatevioLogMessage ConfigurationIsMissingRequiredXmlElement(string nodeName)
        {
            return Create("QuatezaWsc4Types470", WorkstepControllerApplication.NAME, (CommonLogKeys.XmlUtilsNodeName, nodeName));
        }

        /// <summary>
        /// Both bounds are converted to text and logged under LowerBound and UpperBound, so a limit
        /// of 1 to 100 logs "1" and "100" next to the node name.
        /// </summary>
        public static QuatevioLogMessage ConfigurationHasToInBetween(string nodeName, int lowerBound, int upperBound)
        {
            return Create("QuatezaWsc4Types471", WorkstepControllerApplication.NAME, (CommonLogKeys.XmlUtilsNodeName, nodeName), (WscLogKeys.Keys.LowerBound, lowerBound.ToString()), (WscLogKeys.Keys.UpperBound, upperBound.ToString()));
        }

        /// <summary>
        /// Covers a configured value that must be above zero; the node name is the only context
        /// attached.
        /// </summary>
        public static QuatevioLogMessage ConfigurationHasToGreaterZero(string nodeName)
        {
            return Create("QuatezaWsc4Types472", WorkstepControllerApplication.NAME, (CommonLogKeys.XmlUtilsNodeName, nodeName));
        }

        /// <summary>
        /// Delegates to CommonExceptionLogMessage and supplies this application's name, so the code
        /// and keys for this message come from that shared factory instead of a local Create call.
        /// </summary>
        public static QuatevioLogMessage InvalidConfigEnumValueIsNotDefinedInType(string enumValue, System.Type enumType)
        {
            return CommonExceptionLogMessage.InvalidConfigEnumValueIsNotDefinedInType(enumValue, enumType, WorkstepControllerApplication.NAME);
        }

        /// <summary>
        /// Like the root-node and colour factories, this passes no application name, only the code
        /// and the method name.
        /// </summary>
        public static QuatevioLogMessage MethodNotImplemented(string methodName)
        {
            return Create("QuatezaWsc4Types43", (CommonLogKeys.MethodName, methodName));
        }
    }
}
