/*
 * Registers, in one pass, the exceptions that WorkstepConfigurationParser builds for its failures.
 * Configure assigns a factory delegate to each named slot on
 * WorkstepConfigurationParser.Exceptions. Each factory turns the slot's arguments into a message
 * from the log-message classes and wraps it in an exception type. Most slots use
 * WorkstepConfigurationException; a few use GeneralWorkstepException or the Quatevio argument and
 * operation exceptions. Configure also sets the predicate on WorkstepConfigurationParser.Lazy that
 * decides which wrapped invocation errors count as inner workstep errors. The parser's failures
 * take these forms only after Configure has run.
 */
using System;
using Quatevio.Plugins.SigningTypes.Common;
using quateza.WorkstepController.Types.Exceptions;
using quateza.WorkstepController.Types.FormFilling;
using quateza.WorkstepController.Types.Log;
using quateza.WorkstepController.Types.WorkstepSteps.GetDocumentFields;
using quateza.WorkstepControllerTypes;
using Quatevio.Ssp.Common;
using Quatevio.Ssp.Common.QuatevioException;
using Quatevio.Ssp.Common.QuatevioLog.ExceptionLog;
using quateza.Workstep.RequestTask.Types;
using quateza.WorkstepController.Types.TileRendering.Tiles;

namespace quateza.WorkstepController.Types
{
	/// <summary>
	/// Has no fields of its own. Everything Configure sets is reached through the
	/// WorkstepConfigurationParser type name rather than an instance, so it is shared by every user
	/// of that type.
	/// </summary>
	public static class SspWorkstepConfigurationParser
	{
		/// <summary>
		/// Every line is a plain assignment, so calling this again simply replaces each delegate
		/// with an equivalent new one. Slots not named here keep whatever they held before.
		/// </summary>
		public static void Configure()
		{
			// These are lambdas, so each call builds a new exception instance rather than reusing
			// one. Parameterless slots like this one read a fixed message member with no
			// arguments.
			WorkstepConfigurationParser.Exceptions.InvalidConfigurationProvidedMustNotBeNull = () => (new WorkstepConfigurationException(WscTypesExceptionLogMessage.InvalidConfigurationProvidedMustNotBeNull));
			// The element name the parser could not find is passed straight into the message. The
			// delegate adds nothing else.
			WorkstepConfigurationParser.Exceptions.ConfigurationIsMissingRequiredXmlElement = (elementName) => (new WorkstepConfigurationException(WscTypesExceptionLogMessage.ConfigurationIsMissingRequiredXmlElement(elementName)));
			// The second argument is the text of whatever error occurred while reading the
			// element's value. It is embedded in the message, not attached as an inner exception.
			WorkstepConfigurationParser.Exceptions.InvalidConfigUnableToGetValueOfElement =
				(elementName, someExceptionMessage) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.InvalidConfigUnableToGetValueOfElement(elementName, someExceptionMessage)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.InvalidConfigUnableCannotBeNegative =
				(elementName) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.InvalidConfigUnableCannotBeNegative(elementName)
					)
				)
				;
			// The bounds pass through unchanged. For example, elementName "Timeout" with 1 and 10
			// yields a WorkstepConfigurationException whose message is built from exactly those
			// three values.
			WorkstepConfigurationParser.Exceptions.ConfigurationHasToInBetween =
				(elementName, minValue, maxValue) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.ConfigurationHasToInBetween(elementName, minValue, maxValue)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.InvalidConfigUnableToGetAttribute =
				(elementName) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.InvalidConfigUnableToGetAttribute(elementName)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.InvalidConfigUnableToGetValueOfAttribute =
				(attrName, someExceptionMessage) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.InvalidConfigUnableToGetValueOfAttribute(attrName, someExceptionMessage)
					)
				)
				;
			// Despite its parameter name, this slot is generic. It receives the rejected text and
			// the enum type it failed to match, and hands both to the message builder.
			WorkstepConfigurationParser.Exceptions.InvalidConfigEnumValueIsNotDefinedInType =
				(displayModeAttrValue, enumType) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.InvalidConfigEnumValueIsNotDefinedInType(displayModeAttrValue, enumType)
					)
				)
				;
			// This slot and the next two produce GeneralWorkstepException rather than
			// WorkstepConfigurationException. The step name, and where present the underlying
			// error text, go into the message.
			WorkstepConfigurationParser.Exceptions.NoResourceUriForFieldIdCheck=
				(fieldId, workstepStepName, someExceptionMessage) => (
					new GeneralWorkstepException(
						WscTypesExceptionLogMessage.NoResourceUriForFieldIdCheck(fieldId, workstepStepName, someExceptionMessage)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.NoResourceUriForFieldIdOverwrite=
				(fieldId, workstepStepName, someExceptionMessage) => (
					new GeneralWorkstepException(
						WscTypesExceptionLogMessage.NoResourceUriForFieldIdOverwrite(fieldId, workstepStepName, someExceptionMessage)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.ResourceUriFieldIdentifierMustBeUnique = 
				(fieldIdentifierName, eWorkstepStepName) => (
					new GeneralWorkstepException(
						WscTypesExceptionLogMessage.ResourceUriFieldIdentifierMustBeUnique(fieldIdentifierName, eWorkstepStepName)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.PageNumberHasToBePresentWhenAllPagesAndAllDocumentsAreFalse =
				() => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.PageNumberHasToBePresentWhenAllPagesAndAllDocumentsAreFalse
					)
				)
				;
			// The message here comes from MutableWscTypesExceptionLogMessage, unlike its
			// neighbours, which all use WscTypesExceptionLogMessage.
			WorkstepConfigurationParser.Exceptions.ConfigMustNotBeNull = (elementName) => (new WorkstepConfigurationException(MutableWscTypesExceptionLogMessage.ConfigMustNotBeNull(elementName)));
			WorkstepConfigurationParser.Exceptions.UnknownFinalizeAction = (finalizeAction) => (new WorkstepConfigurationException(WscTypesExceptionLogMessage.UnknownFinalizeAction(finalizeAction)));
			// Produces GeneralWorkstepException, so it matches the type tested by the Lazy
			// predicate at the end of Configure.
			WorkstepConfigurationParser.Exceptions.SignatureHasMoreThanOnePreferredSigType=
				(displayModeAttrValue) => (
					new GeneralWorkstepException(
						WscTypesExceptionLogMessage.SignatureHasMoreThanOnePreferredSigType(displayModeAttrValue)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.AllowedSignatureTypesElementIsMissing =
				(elementName) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.AllowedSignatureTypesElementIsMissing(elementName)
					)
				)
				;
			// argName is used twice: once as the exception's parameter name and once as input to
			// the common message text.
			WorkstepConfigurationParser.Exceptions.ArgumentMustNotBeNullOrEmpty=
				(argName) => (
					new QuatevioArgumentNullException(
						argName,
						Quatevio.Ssp.Common.Log.CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(argName)
					)
				)
				;
			// This is the only factory here that passes a caught exception on as the inner
			// exception. A caller can still reach the original failure behind the text-box
			// configuration error.
			WorkstepConfigurationParser.Exceptions.InvalidInputValidationConfigurationProvidedForTextBox =
				(xmlText, someException) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.InvalidInputValidationConfigurationProvidedForTextBox(xmlText),
						someException
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.InvalidInputValidationConfigurationProvidedForTextBoxNotSupportInCombinationWithMaxLength=
				(attrName) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.InvalidInputValidationConfigurationProvidedForTextBoxNotSupportInCombinationWithMaxLength(attrName)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.InputValidationTypeUnknown =
				(inputValidationType) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.InputValidationTypeUnknown(inputValidationType)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.InvalidInputValidationTypeProvided =
				(unknownAttributeValue) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.InvalidInputValidationTypeProvided(unknownAttributeValue)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.RequiredNodeFormatNotSpecifiedForInputValidationType =
				(inputValidationType) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.RequiredNodeFormatNotSpecifiedForInputValidationType(inputValidationType)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.NodeNotAllowedForInputValidationType =
				(nodeName, inputValidationType) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.NodeNotAllowedForInputValidationType(nodeName, inputValidationType)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.InputValidationFormatConfiguredWhichIsNotAllowedForType =
				(inputValidationType) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.InputValidationFormatConfiguredWhichIsNotAllowedForType(inputValidationType)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.NoInputValidationFormatConfiguredWhichIsRequiredForType =
				(inputValidationType) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.NoInputValidationFormatConfiguredWhichIsRequiredForType(inputValidationType)
					)
				)
				;
			// Parameterless, so the message cannot name the field or the value. It reads a fixed
			// member of WscTypesExceptionLogMessage.
			WorkstepConfigurationParser.Exceptions.InitialValueDoesNotMatchTheInputValidationConfiguredForThisField =
				() => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.InitialValueDoesNotMatchTheInputValidationConfiguredForThisField
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.CouldNotParseRangeFromAttribute =
				(attrName) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.CouldNotParseRangeFromAttribute(attrName)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.CouldNotParseRangeToAttribute =
				(attrName) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.CouldNotParseRangeToAttribute(attrName)
					)
				)
				;
			// Parameterless like the previous range slot; the message is fixed and carries no
			// attribute names.
			WorkstepConfigurationParser.Exceptions.InputValidationRangeAttributeNotSpecifiedInCorrectOrder =
				() => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.InputValidationRangeAttributeNotSpecifiedInCorrectOrder
					)
				)
				;
			// Takes the two attribute names, not their values, so the message reports which
			// attributes are involved but not the numbers that were compared.
			WorkstepConfigurationParser.Exceptions.RangeFromMustBeSmallerThanRangeTo =
				(attrNameRangeFrom, attrNameRangeTo) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.RangeFromMustBeSmallerThanRangeTo(attrNameRangeFrom, attrNameRangeTo)
					)
				)
				;
			// This factory and the three after it check actual input against a validation rule,
			// and they produce GeneralWorkstepException. The neighbouring slots, which reject the
			// validation configuration itself, produce WorkstepConfigurationException.
			WorkstepConfigurationParser.Exceptions.InputNotValidForTypeMakeSureLanguageIsInstalled=
				(input, inputValidationName) => (
					new GeneralWorkstepException(
						WscTypesExceptionLogMessage.InputNotValidForTypeMakeSureLanguageIsInstalled(input, inputValidationName)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.InputDoesNotMatchRangeFromAttribute =
				(attrNameRangeFrom, convertedAttrValueRangeFromAsString) => (
					new GeneralWorkstepException(
						WscTypesExceptionLogMessage.InputDoesNotMatchRangeFromAttribute(attrNameRangeFrom, convertedAttrValueRangeFromAsString)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.InputDoesNotMatchRangeToAttribute =
				(attrNameRangeTo, convertedAttrValueRangeToAsString) => (
					new GeneralWorkstepException(
						WscTypesExceptionLogMessage.InputDoesNotMatchRangeToAttribute(attrNameRangeTo, convertedAttrValueRangeToAsString)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.InputNotValidForType=
				(input, inputValidationName) => (
					new GeneralWorkstepException(
						WscTypesExceptionLogMessage.InputNotValidForType(input, inputValidationName)
					)
				)
				;
			// Parameterless and fixed, like the other configuration-rule slots that carry no
			// element names.
			WorkstepConfigurationParser.Exceptions.TwelveHourTimeFormatMustIncludeAmPmDesignator = 
				() => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.TwelveHourTimeFormatMustIncludeAmPmDesignator
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.UsingTheRangeAttributeRequiresToUseCounterpart=
				() => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.UsingTheRangeAttributeRequiresToUseCounterpart
					)
				)
				;
			// Unlike the null-or-empty factory above, argName appears only inside the message; no
			// separate parameter name is passed to QuatevioArgumentOutOfRangeException.
			WorkstepConfigurationParser.Exceptions.ArgumentOutOfRange =
				(argName) => (
					new QuatevioArgumentOutOfRangeException(
						Quatevio.Ssp.Common.Log.CommonExceptionLogMessage.ArgumentOutOfRange(argName)
					)
				)
				;
			// The only slot that produces QuatevioInvalidOperationException. The unsupported
			// separator type is passed into the message text.
			WorkstepConfigurationParser.Exceptions.SeparatorTypeNotSupported =
				(separatorType) => (
					new QuatevioInvalidOperationException(
						WscTypesExceptionLogMessage.SeparatorTypeNotSupported(separatorType)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.InvalidConfigurationAttributeMustBeSpecified =
				(attrName, attrValue) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.InvalidConfigurationAttributeMustBeSpecified(attrName, attrValue)
					)
				)
				;
			// The rejected value and the allowed maximum both go into the message, so the text can
			// state the limit alongside what was given.
			WorkstepConfigurationParser.Exceptions.ValueForAttrDecimalPlacesNotAllowed =
				(attrValue, maxDecimalPlace) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.ValueForAttrDecimalPlacesNotAllowed(attrValue, maxDecimalPlace)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.InvalidInputFormatUnknownValueForAttribute =
				(attributeName, attributeValue, formatNodeName) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.InvalidInputFormatUnknownValueForAttribute(attributeName, attributeValue, formatNodeName)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.InvalidInputFormatValueForAttributeNotSupported =
				(attributeName, attributeValue, formatNodeName) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.InvalidInputFormatValueForAttributeNotSupported(attributeName, attributeValue, formatNodeName)
					)
				)
				;
			// All three values pass through to the message unchanged; the delegate performs no
			// comparison itself.
			WorkstepConfigurationParser.Exceptions.InvalidInputFormatAttributeValuesMustBeDifferent =
				(attrNameA, ccNameA, formatNodeName) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.InvalidInputFormatAttributeValuesMustBeDifferent(attrNameA, ccNameA, formatNodeName)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.InvalidInputFormatAttributeDecimalSeparatorRequired =
				(attrValue, maxDecimalPlace) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.InvalidInputFormatAttributeDecimalSeparatorRequired(attrValue, maxDecimalPlace)
					)
				)
				;
			WorkstepConfigurationParser.Exceptions.InvalidInputFormatAttributeSymbolLocationRequired =
				(attrName) => (
					new WorkstepConfigurationException(
						WscTypesExceptionLogMessage.InvalidInputFormatAttributeSymbolLocationRequired(attrName)
					)
				)
				;
			// Written as block lambdas with explicit return statements, but these behave the same
			// as the expression-bodied factories above: each call returns a new exception.
			WorkstepConfigurationParser.Exceptions.ConfigurationDoesNotAllowNotificationEventsNotToSendAndNotificationEventsToSend = () =>
			{
				return new WorkstepConfigurationException(WscTypesExceptionLogMessage.ConfigurationDoesNotAllowNotificationEventsNotToSendAndNotificationEventsToSend);
			};
			WorkstepConfigurationParser.Exceptions.NotificationEventDoesNotExist = (name) =>
			{
				return new WorkstepConfigurationException(WscTypesExceptionLogMessage.NotificationEventDoesNotExist(name));
			};
			// Answers true only when the wrapped InnerException is a GeneralWorkstepException or a
			// subclass of it. A null InnerException makes the is test false. For example, an inner
			// GeneralWorkstepException from an input check gives true, while an inner
			// WorkstepConfigurationException gives false unless that type derives from
			// GeneralWorkstepException.
			WorkstepConfigurationParser.Lazy.ThrowInnerException = 
				targetInvocationExcep => targetInvocationExcep.InnerException is GeneralWorkstepException ? true : false;
		}
	}
}
