/*
 * Reads the language header of the older XML language file format, turning the root element's iso,
 * name and RightToLeft attributes into a LanguageDescriptor. Translation.FromXml calls FromXml
 * first, so a root that fails these checks stops the whole file from loading.
 */
#region

using System;
using System.Xml;
using quateza.Sdk.Utilities.MultiLanguage.Exceptions;

#endregion

namespace quateza.Sdk.Utilities.MultiLanguage
{
    /// <summary>
    ///     Language description node
    /// </summary>
    [Obsolete("Outdated xml format; use XLIF / quateza.Sdk.Localization.Localization instead")]
    public class LanguageDescriptor
    {
        #region Properties

        /// <summary>
        ///     ISO language identifier
        /// </summary>
        public string Iso
        {
            get
            {
                return this.iso;
            }
            set
            {
                this.iso = value;
            }
        }

        private string iso;

        /// <summary>
        ///     Name of the language
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        private string name;

        /// <summary>
        ///     Right to left reading
        /// </summary>
        public bool Rtl
        {
            get
            {
                return this.rtl;
            }
            set
            {
                this.rtl = value;
            }
        }

        private bool rtl;

        #endregion

        #region functions

        /// <summary>
        ///     Creates a new LanguageDescriptor from an XmlNode
        /// </summary>
        /// <param name="node">XmlNode pointing to a LanguageDescriptor</param>
        /// <returns>LanguageDescriptor</returns>
        public static LanguageDescriptor FromXml(XmlNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // Attributes is null for nodes that are not elements, such as text or comment nodes.
            if (node.Attributes == null)
            {
                throw new ArgumentNullException("node.Attributes");
            }

            // The element name must be exactly languagefile; the comparison is case-sensitive.
            if (node.Name != "languagefile")
            {
                throw new NoLanguageFileException("not a language file");
            }

            if (node.Attributes["iso"] == null)
            {
                throw new NoLanguageFileException("no language iso specified");
            }

            // An iso attribute that is present but empty is rejected as well, so Iso is never null
            // or empty on a returned descriptor.
            if (string.IsNullOrEmpty(node.Attributes["iso"].Value))
            {
                throw new NoLanguageFileException("no iso specified");
            }

            // Name starts as the iso code so that it has a value when the name attribute is
            // missing or empty. For example, a languagefile element with iso "de" and no other
            // attributes yields Iso "de", Name "de" and Rtl false.
            var languageDescriptor = new LanguageDescriptor
                                     {
                                         Iso = node.Attributes["iso"].Value,
                                         Name = node.Attributes["iso"].Value,
                                         Rtl = false
                                     };

            if (node.Attributes["name"] != null)
            {
                if (!string.IsNullOrEmpty(node.Attributes["name"].Value))
                {
                    languageDescriptor.Name = node.Attributes["name"].Value;
                }
            }

            // bool.Parse accepts only true or false in any letter case, with surrounding
            // whitespace allowed; any other non-empty value throws FormatException.
            if (node.Attributes["RightToLeft"] != null && !string.IsNullOrEmpty(node.Attributes["RightToLeft"].Value))
            {
                languageDescriptor.Rtl = bool.Parse(node.Attributes["RightToLeft"].Value);
            }

            return languageDescriptor;
        }

        #endregion
    }
}
