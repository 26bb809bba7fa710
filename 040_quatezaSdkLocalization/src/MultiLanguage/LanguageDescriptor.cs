using System;
using System.Runtime.CompilerServices;
using System.Xml;
using Quateza.Sdk.Localization_NetStandard;

namespace quateza.Sdk.Localization.MultiLanguage
{
    /// <summary>
    /// Represents a language description as available via dedicated translation files.
    /// </summary>
    [Obsolete("Outdated xml format; use XLIF / quateza.Sdk.Localization.Localization instead")]
    public class LanguageDescriptor
    {
        #region Public properties

        /// <summary>
        /// Gets or sets the ISO name of the language.
        /// </summary>
        public string Iso { get; set; }

        /// <summary>
        /// Gets or sets the display name of the language.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets whether the text should be rendered as right-to-left.
        /// </summary>
        public bool Rtl { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Parses an LanguageDescriptor instance from an Xml node (includes all needed informations).
        /// </summary>
        /// <param name="node">An <see cref="XmlNode"/> containing all needed informations for
        /// the requsted entriy.</param>
        /// <returns>An instance of <see cref="LanguageDescriptor"/>.</returns>
        public static LanguageDescriptor FromXml(XmlNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (node.Attributes == null)
            {
                throw new ArgumentNullException("node.Attributes");
            }

            // Only a root element named exactly "language" is accepted; the name comparison is
            // case-sensitive, unlike the keys below.
            if (node.Name != "language")
            {
                throw new Exceptions.NoLanguageFileException(Resources.no_language_file);
            }

            if (node.Attributes["iso"] == null)
            {
                throw new Exceptions.NoLanguageFileException(Resources.no_iso);
            }

            // An empty iso counts as missing, because AddTranslation uses it as the dictionary key
            // and rejects empty values.
            if (string.IsNullOrEmpty(node.Attributes["iso"].Value))
            {
                throw new Exceptions.NoLanguageFileException(Resources.no_iso);
            }

            // Name falls back to the iso value, so a file without a name attribute still shows
            // something, e.g. iso "de" gives Name "de".
            var result = new LanguageDescriptor
            {
                Iso = node.Attributes["iso"].Value,
                Name = node.Attributes["iso"].Value,
                Rtl = false
            };

            if (node.Attributes["name"] != null)
            {
                if (!string.IsNullOrEmpty(node.Attributes["name"].Value))
                {
                    result.Name = node.Attributes["name"].Value;
                }
            }

            if (node.Attributes["rtl"] != null)
            {
                if (!string.IsNullOrEmpty(node.Attributes["rtl"].Value))
                {
                    // bool.Parse accepts only "true" or "false" in any case; any other value
                    // throws FormatException, not NoLanguageFileException, so directory loading
                    // does not skip such a file.
                    result.Rtl = bool.Parse(node.Attributes["rtl"].Value);
                }
            }

            return result;
        }

        #endregion
    }
}
