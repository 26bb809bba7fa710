/*
 * Builds structured log messages for common error conditions: bad arguments, missing files and
 * directories, cache keys, SAML responses and headers, license validation, file and customization
 * ids, and XML configuration problems. Each static factory passes a fixed message name, which
 * matches its own method name, to the inherited Create together with one or more pairs of a
 * CommonLogKeys key and a string value. Numbers, enums, types and XML elements are turned into
 * strings before they are passed. The methods share no state, so they can be called independently
 * and in any order.
 */
using System.Xml.Linq;
using quatevio.Sdk.Log4Net;
using static Quatevio.Ssp.Common.Utilities.XmlUtils;
using static quatevio.Sdk.Log4Net.ImmutableQuatevioLogMessage;

namespace Quatevio.Ssp.Common.Log
{
    /// <summary>
    /// The factories call the inherited Create unqualified, and the static using of
    /// ImmutableQuatevioLogMessage also brings it into scope.
    /// </summary>
    public class CommonExceptionLogMessage : ImmutableQuatevioLogMessage
    {
        /// <summary>
        /// This overload passes errorId to Create as a second argument, ahead of the key pairs, so
        /// the message carries an error id as well as the argument name.
        /// </summary>
        public static QuatevioLogMessage ArgumentMustNotBeNullOrEmpty(string argument, string errorId)
        {
            return Create(
                "ArgumentMustNotBeNullOrEmpty",
                errorId,
                (CommonLogKeys.ArgumentName, argument)
            );
        }

        /// <summary>
        /// Forwards to the two-argument overload with a null error id, so both forms produce the
        /// same message name and the same ArgumentName pair.
        /// </summary>
        public static QuatevioLogMessage ArgumentMustNotBeNullOrEmpty(string argument)
        {
            return ArgumentMustNotBeNullOrEmpty(argument, null);
        }

        /// <summary>
        /// Uses the Create form without an error id, unlike ArgumentMustNotBeNullOrEmpty, so only
        /// the argument name is recorded.
        /// </summary>
        public static QuatevioLogMessage ArgumentOutOfRange(string argument)
        {
            return Create(
                "ArgumentOutOfRange",
                (CommonLogKeys.ArgumentName, argument)
            );
        }

        public static QuatevioLogMessage FileDoesNotExist(string filePath)
        {
            return Create(
                "FileDoesNotExist",
                (CommonLogKeys.FilePath, filePath)
            );
        }

        public static QuatevioLogMessage UnableToGetDirectoryFromPath(string filePath)
        {
            return Create(
                "UnableToGetDirectoryFromPath",
                (CommonLogKeys.FilePath, filePath)
            );
        }

        public static QuatevioLogMessage UnableToGetFileNameFromPath(string filePath)
        {
            return Create(
                "UnableToGetFileNameFromPath",
                (CommonLogKeys.FilePath, filePath)
            );
        }

        public static QuatevioLogMessage SourceDirectoryNotFound(string directoryPath)
        {
            return Create(
                "SourceDirectoryNotFound",
                (CommonLogKeys.DirectoryPath, directoryPath)
            );
        }

        public static QuatevioLogMessage KeyNotFound(string cacheKey)
        {
            return Create(
                "KeyNotFound",
                (CommonLogKeys.CacheEntryKey, cacheKey)
            );
        }

        /// <summary>
        /// The whole SAML response string is stored under the SamlResponse key, so the log entry
        /// grows with the size of the response.
        /// </summary>
        public static QuatevioLogMessage FailedToFindSamlResponseInHeaders(string samlResponse)
        {
            return Create(
                "FailedToFindSamlResponseInHeaders",
                (CommonLogKeys.SamlResponse, samlResponse)
            );
        }

        public static QuatevioLogMessage FailedToReadAssertionSubjectsFromSamlResponse(string samlResponse)
        {
            return Create(
                "FailedToReadAssertionSubjectsFromSamlResponse",
                (CommonLogKeys.SamlResponse, samlResponse)
            );
        }

        /// <summary>
        /// Records the raw header value that failed to decode, not a decoded form.
        /// </summary>
        public static QuatevioLogMessage FailedToDecodeHeader(string httpHeader)
        {
            return Create(
                "FailedToDecodeHeader",
                (CommonLogKeys.HttpHeaderValue, httpHeader)
            );
        }

        public static QuatevioLogMessage NoAssertionSubjectInSamlResponse(string samlResponse)
        {
            return Create(
                "NoAssertionSubjectInSamlResponse",
                (CommonLogKeys.SamlResponse, samlResponse)
            );
        }

        /// <summary>
        /// The validation error text is passed through unchanged as the single value.
        /// </summary>
        public static QuatevioLogMessage IsValidEnterpriseLicenseErrorOccurred(
            string enterpriseLicenseValidationError)
        {
            return Create(
                "IsValidEnterpriseLicenseErrorOccurred",
                (CommonLogKeys.EnterpriseLicenseValidationError, enterpriseLicenseValidationError)
            );
        }

        /// <summary>
        /// Only the workstep id is recorded; no file id is included because none could be obtained
        /// from it.
        /// </summary>
        public static QuatevioLogMessage CannotGetFileIdFromWorkstepId(string workstepId)
        {
            return Create(
                "CannotGetFileIdFromWorkstepId",
                (CommonLogKeys.WorkstepId, workstepId)
            );
        }

        /// <summary>
        /// The two lengths are converted with ToString, so an actual length of 30 and an expected
        /// length of 36 are logged as "30" and "36" under the document id length keys.
        /// </summary>
        public static QuatevioLogMessage FileIdNotCorrect(
            string fileId,
            int actualFileIdLength,
            int expectedFileIdLength)
        {
            return Create(
                "FileIdNotCorrect",
                (CommonLogKeys.DocumentId, fileId),
                (CommonLogKeys.ActualDocumentIdLength, actualFileIdLength.ToString()),
                (CommonLogKeys.ExpectedDocumentIdLength, expectedFileIdLength.ToString())
            );
        }

        public static QuatevioLogMessage FileIdNotAGuid(string fileId)
        {
            return Create(
                "FileIdNotAGuid",
                (CommonLogKeys.DocumentId, fileId)
            );
        }

        /// <summary>
        /// Follows the same pattern as FileIdNotCorrect: the id itself plus the actual and expected
        /// lengths, both logged as strings.
        /// </summary>
        public static QuatevioLogMessage CustomizationIdLengthTooLong(string customizationId,
            int actualCustomizationIdLength,
            int expectedCustomizationIdLength)
        {
            return Create(
                "CustomizationIdLengthTooLong",
                (CommonLogKeys.CustomizationId, customizationId),
                (CommonLogKeys.ActualCustomizationIdLength, actualCustomizationIdLength.ToString()),
                (CommonLogKeys.ExpectedCustomizationIdLength, expectedCustomizationIdLength.ToString())
            );
        }

        public static QuatevioLogMessage CustomizationIdHasInvalidCharacters(string customizationId)
        {
            return Create(
                "CustomizationIdHasInvalidCharacters",
                (CommonLogKeys.CustomizationId, customizationId)
            );
        }

        /// <summary>
        /// operation.ToString() logs the enum member name, or its underlying number if the value is
        /// not a defined member.
        /// </summary>
        public static QuatevioLogMessage UnsupportedOperation(
            XmlMerger.Operation operation
        )
        {
            return Create(
                "UnsupportedOperation",
                (CommonLogKeys.XmlMergeOperation, operation.ToString())
            );
        }

        /// <summary>
        /// errorId defaults to null, which leaves the message without an error id.
        /// enumType?.ToString() yields a null value instead of throwing when no type is given;
        /// otherwise it logs the type's full name.
        /// </summary>
        public static QuatevioLogMessage InvalidConfigEnumValueIsNotDefinedInType(
            string enumValue,
            System.Type enumType,
            string errorId = null
        )
        {
            return Create(
                "InvalidConfigEnumValueIsNotDefinedInType",
                errorId,
                (CommonLogKeys.XmlUtilsEnumValue, enumValue),
                (CommonLogKeys.XmlUtilsEnumType, enumType?.ToString())
            );
        }

        /// <summary>
        /// xmlRoot?.ToString() serializes the root element with all its children into the message,
        /// so a large document makes a large entry; a null root yields a null value.
        /// </summary>
        public static QuatevioLogMessage MissingElementInXml(string xmlElement, XElement xmlRoot)
        {
            return Create(
                "MissingElementInXml",
                (CommonLogKeys.XmlUtilsElement, xmlElement),
                (CommonLogKeys.XmlUtilsXmlRoot, xmlRoot?.ToString())
            );
        }

        /// <summary>
        /// Uses the same root serialization as MissingElementInXml, with the missing attribute's
        /// name logged alongside.
        /// </summary>
        public static QuatevioLogMessage MissingAttributeInXml(string attributeName, XElement xmlRoot)
        {
            return Create(
                "MissingAttributeInXml",
                (CommonLogKeys.XmlUtilsAttributeName, attributeName),
                (CommonLogKeys.XmlUtilsXmlRoot, xmlRoot?.ToString())
            );
        }
        
        /// <summary>
        /// Records only the name of the configuration entry whose value was rejected.
        /// </summary>
        public static QuatevioLogMessage MustNotBeAnXPath(string configName)
        {
            return Create(
                "MustNotBeAnXPath",
                (CommonLogKeys.ConfigName, configName)
            );
        }
    }
}
