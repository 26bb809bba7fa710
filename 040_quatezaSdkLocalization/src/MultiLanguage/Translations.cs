using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using quateza.Sdk.Utilities.Xml;
using quateza.Sdk.Localization.MultiLanguage.Exceptions;
using Quateza.Sdk.Localization_NetStandard;

namespace quateza.Sdk.Localization.MultiLanguage
{
    /// <summary>
    /// A container containing multi-language textual infos.
    /// </summary>
    [Obsolete("Outdated xml format; use XLIF / quateza.Sdk.Localization.Localization instead")]
    public class Translations
    {
        #region Members

        /// <summary>
        /// The list separator, a literal substring rather than a regular expression.
        /// </summary>
        public const string PATTERN_LISTSEPPRATOR = "[;]";

        /// <summary>
        /// The placeholder token, also literal; it is matched by string.Split, not by index.
        /// </summary>
        public const string PATTERN_REPLACEMENT = "[$?$]";

        /// <summary>
        /// Contains the infos for all available languages. Key is the language's ID.
        /// </summary>
        private readonly Dictionary<string, Translation> _translations =
            new Dictionary<string, Translation>();

        #endregion

        #region Public properties

        /// <summary>
        /// Gets available languages.
        /// </summary>
        public LanguageDescriptor[] Languages
        {
            get
            {
                var list = new List<LanguageDescriptor>();
                foreach (string key in _translations.Keys)
                {
                    if (_translations[key].TranslatedLanguage == null)
                    {
                        continue;
                    }

                    list.Add(_translations[key].TranslatedLanguage);
                }
                return list.ToArray();
            }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Creates a new instance of the <see cref="Translations"/> container.
        /// </summary>
        public Translations()
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Adds translation to a specified language ID.
        /// </summary>
        /// <param name="translation">The <see cref="Translation"/> containing the translated
        /// informations.</param>
        public void AddTranslation(Translation translation)
        {
            if (translation == null)
            {
                throw new ArgumentNullException("translation");
            }

            if (translation.TranslatedLanguage == null)
            {
                throw new ArgumentNullException("translation.TranslatedLanguage");
            }

            if (string.IsNullOrEmpty(translation.TranslatedLanguage.Iso))
            {
                throw new ArgumentNullException(@"translation.TranslatedLanguage.Iso");
            }

            // The iso is trimmed and lower-cased for the key, but GetTextEntry only lower-cases,
            // so a file with iso " de" is reached with "de", not " de".
            var translationKey = translation.TranslatedLanguage.Iso.Trim().ToLowerInvariant();
            if (_translations.ContainsKey(translationKey))
            {
                // A second file with the same language is rejected rather than merged.
                throw new ArgumentException(Resources.translation_already_containing_language + translationKey + Resources.translation_already_containing_language_use_other,
                                            @"translation.TranslatedLanguage.Iso");
            }

            _translations.Add(translationKey, translation);
        }

        /// <summary>
        /// Checks the given xml node for translation strings and adds them. Does nothing
        /// if the needed language information are missing.
        /// </summary>
        /// <param name="xml">An <see cref="XmlDocument"/>.</param>
        public void AddTranslation(XmlDocument xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }

            // Translation.FromXml throws if DocumentElement is null, so an empty document fails
            // here instead of doing nothing.
            AddTranslation(Translation.FromXml(xml.DocumentElement));
        }

        /// <summary>
        /// Reads all xml files in the given directory and adds translations.
        /// </summary>
        /// <param name="directory">A <see cref="DirectoryInfo"/>.</param>
        public void AddTranslationsFromDirectory(DirectoryInfo directory)
        {
            if (directory == null)
            {
                throw new ArgumentNullException("directory");
            }

            if (!directory.Exists)
            {
                throw new DirectoryNotFoundException(Resources.the_directory_does_not_extist + directory.FullName);
            }

            // Subdirectories are not searched; files load in the order GetFiles returns them, and
            // a duplicate language raises on whichever file comes second.
            var files = directory.GetFiles("*.xml", SearchOption.TopDirectoryOnly);
            foreach (var file in files)
            {
                var doc = SafeXmlDocument.NewInstance(false);
                try
                {
                    doc.Load(file.FullName);
                }
                catch (XmlException)
                {
                    ////error occurred parsing the file -> continue with next file
                    continue;
                }
                try
                {
                    AddTranslation(doc);
                }
                catch (NoLanguageFileException)
                {
                    //just continue with the next file...
                }
            }
        }

        /// <summary>
        /// Removes all contained translations (incl. languages).
        /// </summary>
        public void ClearTranslations()
        {
            _translations.Clear();
        }

        /// <summary>
        /// Gets a text-entry in the given language.
        /// </summary>
        /// <param name="languageIso">The language ISO identifier.</param>
        /// <param name="parent">The entries parent identifier.</param>
        /// <param name="category">The entries category identifier.</param>
        /// <param name="name">The entries name.</param>
        /// <param name="subParent">The entries sub-parent identifier.</param>
        public string GetTextEntry(string languageIso, string parent, string subParent, string category, string name)
        {
            if (string.IsNullOrEmpty(languageIso))
            {
                throw new ArgumentNullException("languageIso");
            }

            // Lookup does not trim, unlike the key built in AddTranslation.
            var languageIsoLower = languageIso.ToLowerInvariant();

            if (!_translations.ContainsKey(languageIsoLower))
            {
                throw new MissingLanguageException(Resources.no_language_translation_available);
            }

            if (_translations[languageIsoLower] == null)
            {
                throw new MissingLanguageException(Resources.no_language_translation_available);
            }

            return _translations[languageIsoLower].GetTextEntry(parent, subParent, category, name);
        }

        /// <summary>
        /// Gets a text-entry in the given language.
        /// </summary>
        /// <param name="languageIso">The language ISO identifier.</param>
        /// <param name="parent">The entries parent identifier.</param>
        /// <param name="subParent">The entries sub-parent identifier.</param>
        /// <param name="category">The entries category identifier.</param>
        /// <param name="name">The entries name.</param>
        /// <param name="replacements">The appropriate replacement.</param>
        public string GetTextEntry(string languageIso, string parent, string subParent, string category, string name, string[] replacements)
        {
            if (replacements == null)
            {
                throw new ArgumentNullException("replacements");
            }

            var inputString = GetTextEntry(languageIso, parent, subParent, category, name);
            var stringBuilder = new StringBuilder();

            // Split keeps empty pieces, so n placeholders always give n+1 pieces, including
            // placeholders at the ends or next to each other.
            var substrings = inputString.Split(new[] { PATTERN_REPLACEMENT }, StringSplitOptions.None);
            for (var index = 0; index < substrings.Length; index++)
            {
                stringBuilder.Append(substrings[index]);
                // Replacements go between pieces only. E.g. "a[$?$]b[$?$]c" with {"X"} gives
                // "aXb[$?$]c"; missing values leave the token in place, and extra values are
                // ignored.
                if (index != substrings.Length - 1)
                {
                    if (index < replacements.Length)
                    {
                        stringBuilder.Append(replacements[index]);
                    }
                    else
                    {
                        stringBuilder.Append(PATTERN_REPLACEMENT);
                    }
                }
            }

            return stringBuilder.ToString();
        }

        public string[] GetTextListEntry(string languageIso, string parent, string subParent, string category, string name)
        {
            // Empty items are dropped: "a[;][;]b[;]" gives {"a","b"}. A lone entry without
            // separators gives a one-item array.
            return GetTextEntry(languageIso, parent, subParent, category, name).Split(new[] { PATTERN_LISTSEPPRATOR }, StringSplitOptions.RemoveEmptyEntries);
        }

        #endregion
    }
}
