using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using quatevio.Sdk.Log4Net;
using Quatevio.Ssp.Common.Log;
using Quatevio.Ssp.Common.QuatevioException;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Quatevio.Ssp.Common
{
    /// <summary>
    /// Supplies several methods to modify and obtain localization data.
    /// </summary>
    public class LocalizationHelper
    {
        /// <summary>
        /// Specifies the groups whose translations can be customized.
        /// </summary>
        public static readonly IEnumerable<string> CustomizableWscTranslationGroups = new List<string> {"Websigner", "Licensealert"};

        /// <summary>
        /// Named log for this helper class.
        /// </summary>
        private static readonly IQuatevioLog log = QuatevioLogCollector.Create(nameof(LocalizationHelper));

        public class NativeLanguagePair
        {
            public string LanguageCode { get; set; }
            public string NativeLanguageName { get; set; }
        }

        /// <summary>
        /// Returns the native language name for the specified language code.
        /// </summary>
        /// <param name="languageCode">The language code.(eg. en, de, nl, ...)</param>
        /// <returns>The native language name. is null if an error occurs)</returns>
        public static NativeLanguagePair GetNativeLanguageName(string languageCode)
        {
            // Null or empty input throws, while an unknown culture code is logged and returns
            // null.
            if (string.IsNullOrEmpty(languageCode))
                throw new QuatevioArgumentNullException(nameof(languageCode),
                    CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(languageCode)));

            try
            {
                var cultureInfo = new CultureInfo(languageCode);

                return new NativeLanguagePair()
                {
                    LanguageCode = languageCode,
                    NativeLanguageName = cultureInfo.TextInfo.ToTitleCase(cultureInfo.NativeName) + " (" +
                                         languageCode + ")"
                };
            }
            catch (Exception e)
            {
                log.Error(CommonLogMessage.ErrorTryingToGetNativeLanguage(languageCode), e);
                return null;
            }
        }

        /// <summary>
        /// Returns the native language names of all passed language codes.
        /// </summary>
        /// <param name="languageCodes">The language codes. (eg. en, de, nl, ...)</param>
        /// <returns>List of native language names.</returns>
        public static List<NativeLanguagePair> GetNativeLanguageNames(string[] languageCodes)
        {
            if (languageCodes == null)
                throw new QuatevioArgumentNullException(nameof(languageCodes),
                    CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(languageCodes)));

            var languageNames = new List<NativeLanguagePair>();
            foreach (var languageCode in languageCodes)
                languageNames.Add(GetNativeLanguageName(languageCode));

            return languageNames;
        }

        /// <summary>
        /// Returns the native language names of all passed language codes.
        /// </summary>
        /// <param name="languageCodes">The language codes. (eg. en, de, nl, ...)</param>
        /// <returns>List of native language names.</returns>
        public static List<NativeLanguagePair> GetNativeLanguageNames(IList<string> languageCodes)
        {
            // Unlike the array overload, an empty list throws here.
            if (languageCodes == null || !languageCodes.Any())
                throw new QuatevioArgumentNullException(nameof(languageCodes),
                    CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(languageCodes)));

            return languageCodes.Select(languageCode => GetNativeLanguageName(languageCode)).ToList();
        }


        /// <summary>
        /// Transforms the specified xliff file to it's corresponding json file.
        /// </summary>
        /// <param name="inPath">The full path to the xliff file.</param>
        /// <param name="allowedGroups">A collection of groups which are allowed to be transferred into the output file.</param>
        /// <returns>The transformed translation json.</returns>
        public static byte[] TransformXlfFileToJson(string inPath, IEnumerable<string> allowedGroups = null)
        {
            var jsonBuilder = new StringBuilder();
            jsonBuilder.AppendLine("{");

            var xmlText = File.ReadAllText(inPath);

            var xmlDocument = new XmlDocument {XmlResolver = null};
            xmlDocument.LoadXml(xmlText);

            // Only the first file element is read; any further file elements are ignored.
            var fileNodes = xmlDocument.GetElementsByTagName("file");

            var transUnitNodes = (fileNodes[0] as XmlElement)?.ChildNodes;

            // Both a missing target-language and a missing file element fall back to "en".
            var languageCode = (fileNodes[0] as XmlElement)?.GetAttribute("target-language");

            if (string.IsNullOrEmpty(languageCode))
                languageCode = "en";

            var nativeLanguageName = GetNativeLanguageName(languageCode)?.NativeLanguageName;

            // If the language cannot be resolved, "en" is used as the display name.
            if (string.IsNullOrEmpty(nativeLanguageName))
                nativeLanguageName = "en";

            // Output starts with location and id; each group found after them becomes a nested
            // object.
            jsonBuilder.AppendLine("\"location\":\"" + nativeLanguageName + "\",");
            jsonBuilder.AppendLine("\"id\":\"" + languageCode + "\",");


            if (transUnitNodes != null)
                for (var i = 0; i < transUnitNodes.Count; i++)
                {
                    var groupTag = transUnitNodes[i] as XmlElement;

                    if (groupTag != null)
                    {
                        var groupId = groupTag.Attributes["id"]?.Value;

                        // When allowedGroups is null, every group is emitted.
                        if (allowedGroups == null || allowedGroups.Any(p => !string.IsNullOrEmpty(p) && p.Equals(groupId, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            AppendTagBody(groupTag, jsonBuilder, 1);
                            // The comma depends on the raw index, not on what was emitted, so
                            // skipping a trailing group can leave a comma before the closing
                            // brace.
                            if (i < transUnitNodes.Count - 1)
                                jsonBuilder.Append(',');

                            jsonBuilder.Append(Environment.NewLine);
                        }
                    }
                }

            jsonBuilder.Append('}');

            return Encoding.UTF8.GetBytes(jsonBuilder.ToString());
        }

        /// <summary>
        /// Writes one element as a JSON object: trans-unit children become string members and other
        /// children are written recursively one tab deeper.
        /// </summary>
        private static void AppendTagBody(XmlNode tag, StringBuilder builder, int tabCount)
        {
            var tabs = string.Empty;

            for (var i = 0; i < tabCount; i++)
                tabs += "\t";

            if (tag == null) return;
            var tagChilds = tag.ChildNodes;

            // The opening brace is written only for elements that have an id, but the closing
            // brace is always written.
            if (tag.Attributes?["id"] != null)
            {
                var subTagId = tag.Attributes["id"].Value;
                builder.AppendLine(tabs + "\"" + subTagId + "\": {");
            }

            for (var j = 0; j < tagChilds.Count; j++)
            {
                var tagChild = tagChilds[j] as XmlElement;
                if (tagChild != null && tagChild.LocalName == "trans-unit")
                {
                    // A trans-unit with no id throws here.
                    var subTagId = tagChild.Attributes["id"].Value;
                    string text = tagChild["target"]?.InnerText;
                    // An empty or missing target falls back to the source text, so untranslated
                    // entries show the source wording.
                    if (string.IsNullOrEmpty(text))
                    {
                        text = tagChild["source"]?.InnerText ?? string.Empty;
                    }

                    // Text is inserted without JSON escaping, so quotes or backslashes inside a
                    // translation end up verbatim in the output.
                    builder.Append(tabs + "\"" + subTagId + "\":\"" + text + "\"");
                }
                else
                {
                    AppendTagBody(tagChild, builder, tabCount + 1);
                }

                if (j < tagChilds.Count - 1)
                    builder.Append(',');

                builder.Append(Environment.NewLine);
            }

            builder.Append(tabs + "}");
        }

        /// <summary>
        /// Merges custom localization data into the already existing localization data for the given language code.
        /// </summary>
        /// <param name="translationFolderPath">The path to the folder containing the translations.</param>
        /// <param name="languageCode">The language code.</param>
        /// <param name="customLocalizationData">The data to merge into the existing translation json.</param>
        /// <returns>The newly created custom localization data.</returns>
        public static byte[] GetCustomizedLocalization(string translationFolderPath, string languageCode, byte[] customLocalizationData)
        {
            // Files are named wsc.{languageCode}.xlf in the translation folder.
            var xlfFilePath = Path.Combine(translationFolderPath, $"wsc.{languageCode}.xlf");
            if (!File.Exists(xlfFilePath))
            {
                log.Warn(CommonLogMessage.NoXlfFileFoundForLanguage(languageCode));
                return null;
            }

            byte[] localizationData;

            try
            {
                localizationData = TransformXlfFileToJson(xlfFilePath);
            }
            catch (Exception exception)
            {
                log.Error(CommonLogMessage.CouldNotTransformXlfToJson, exception);
                return null;
            }

            if (localizationData == null)
            {
                log.Warn(CommonLogMessage.CloudNotTransformXlfFileForLanguageCode(languageCode));
                return null;
            }
            
            // With no custom data, the plain translation is returned unchanged.
            if (customLocalizationData == null) return localizationData;
            
            try
            {
                // If either JSON fails to parse, the warning is logged and the uncustomized
                // translation is returned.
                var localizationJson = JObject.Parse(Encoding.UTF8.GetString(localizationData));
                var customLocalizationJson = JObject.Parse(Encoding.UTF8.GetString(customLocalizationData));

                foreach (var topLevelElement in customLocalizationJson.Children())
                {
                    // Only string leaves that already exist at the same path in the base JSON are
                    // replaced; custom keys with no base counterpart are dropped.
                    FindValues(topLevelElement, localizationJson);
                }

                return Encoding.UTF8.GetBytes(localizationJson.ToString());
            }
            catch (Exception exception)
            {
                log.Warn(CommonLogMessage.FailedToImportTranslationJsonForLanguageCode(languageCode), exception);
            }

            return localizationData;
        }

        private static void FindValues(JToken element, JObject processedJson)
        {
            if (element.Type == JTokenType.String)
            {
                // The path of the token inside the custom JSON is used to find the matching token
                // in the base JSON.
                var processedJsonValue = processedJson.SelectToken(element.Path);
                processedJsonValue?.Replace(new JValue(element.Value<string>()));
            }

            foreach (var childElement in element.Children())
            {
                FindValues(childElement, processedJson);
            }
        }

        /// <summary>
        /// Merges custom localization data into the already existing localization data for the given language code.
        /// </summary>
        /// <param name="translationFolderPath">The path to the folder containing the translations.</param>
        /// <param name="languageCode">The language code.</param>
        /// <param name="customLocalizationData">The data to merge into the existing translation json.</param>
        public static byte[] GetCustomizedLocalizationJson(string translationFolderPath, string languageCode, byte[] customLocalizationData)
        {
            var localizationFilePath = Path.Combine(translationFolderPath, $"wsc.{languageCode}.json");
            if (!File.Exists(localizationFilePath))
            {
                // Without a base file, the custom data is returned as it is.
                return customLocalizationData;
            }

            var localization = JObject.Parse(File.ReadAllText(localizationFilePath));
            var customLocalization = JObject.Parse(Encoding.UTF8.GetString(customLocalizationData));

            // Custom values overwrite base values at the same key, while arrays are combined as a
            // union.
            localization.Merge(customLocalization, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Union });

            return Encoding.UTF8.GetBytes(localization.ToString());
        }

        /// <summary>
        /// Resets the current available localizations value to enforce complete reinitialization of the property.
        /// </summary>
        public static void ResetAvailableLocalizations()
        {
            // Forces the next GetAvailableLocalizations call to scan the folder again.
            availableLocalizations = null;
        }

        /// <summary>
        /// Returns all language codes for which translation files exist.
        /// </summary>
        /// <param name="translationFolderPath">The path to the folder containing the translations.</param>
        /// <returns>Array of language codes.</returns>
        public static string[] GetAvailableLocalizations(string translationFolderPath)
        {
            // The cache is static and keyed to no folder, so after the first call any folder path
            // returns the first folder's result until reset.
            if (availableLocalizations == null)
            {
                availableLocalizations = Directory.GetFiles(translationFolderPath)
                    .Select(p => Path.GetFileName(p).ToLowerInvariant()).Where(p => p.StartsWith("wsc") && p.EndsWith(".xlf"))
                    .Select(p =>
                    {
                        var names = p.Split('.');
                        // Example: wsc.de.xlf splits into wsc, de and xlf and yields "de".
                        return names.Length > 1 ? names[1] : p;
                    }).ToArray();
            }

            return availableLocalizations;
        }

        private static string[] availableLocalizations;
    }
}
