/*
 * Builds a four-level lookup of parent, sub-parent, category and name keys from an XML language
 * element, and answers text queries against it. FromXml first checks the root through
 * LanguageDescriptor.FromXml, then walks child elements four levels deep, using each element's
 * lowercased name as its key. A duplicate key at any level throws the key exception for that
 * level. GetTextEntry lowercases its arguments the same way, so lookups ignore case, and it throws
 * at the first level whose key is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using quateza.Sdk.Localization.MultiLanguage.Exceptions;
using Quateza.Sdk.Localization_NetStandard;

namespace quateza.Sdk.Localization.MultiLanguage
{
    /// <summary>
    /// Contains all translations for one language.
    /// </summary>
    [Obsolete("Outdated xml format; use XLIF / quateza.Sdk.Localization.Localization instead")]
    public class Translation
    {
        #region Public properties

        /// <summary>
        /// Gets or sets all available translations.
        /// </summary>
        public Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, string>>>> Entries { get; set; }
        
        /// <summary>
        /// Gets or sets the <see cref="LanguageDescriptor"/> of the language contained.
        /// </summary>
        public LanguageDescriptor TranslatedLanguage { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Parses an instance from an Xml node (includes all needed informations).
        /// </summary>
        /// <param name="node">An <see cref="XmlNode"/> containing all needed informations for
        /// the requsted entriy.</param>
        /// <returns>An instance of <see cref="Translation"/> containing all translation strings
        /// </returns>
        public static Translation FromXml(XmlNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // LanguageDescriptor.FromXml throws NoLanguageFileException when the node is not named
            // language or has no non-empty iso attribute, so such a document fails here before any
            // entries are read.
            var languageDescriptor = LanguageDescriptor.FromXml(node);

            var result = new Translation
            {
                TranslatedLanguage = languageDescriptor,
                Entries = new Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, string>>>>()
            };

            // Each direct child of the language element becomes a parent-level key.
            foreach (XmlNode subNode in node.ChildNodes)
            {
                XmlNode parentNode = subNode;
                // Empty elements such as <menu/> are skipped and never added, so a later lookup
                // for them throws TranslationParentKeyException.
                if (!parentNode.HasChildNodes)
                {
                    continue;
                }

                // Comments, whitespace and other non-element nodes are ignored at every level.
                if (!(parentNode is XmlElement))
                {
                    continue;
                }

                // Keys are compared after lowercasing, so <Menu> and <menu> as siblings collide
                // and the second one throws.
                var parentKey = parentNode.Name.ToLowerInvariant();
                if (result.Entries.ContainsKey(parentKey))
                {
                    throw new TranslationParentKeyException(parentKey, Resources.xml_entry_corrupted);
                }

                // The parent key is added before its children are read, so it stays present as an
                // empty map even if every child is skipped.
                result.Entries.Add(parentKey, new Dictionary<string, Dictionary<string, Dictionary<string, string>>>());

                foreach (XmlNode subNode2 in parentNode.ChildNodes)
                {
                    XmlNode subParentNode = subNode2;
                    // Sub-parent nodes use the same filter as parents: only elements that have
                    // children.
                    if (!subParentNode.HasChildNodes || !(subParentNode is XmlElement))
                    {
                        continue;
                    }

                    var subParentKey = subParentNode.Name.ToLowerInvariant();
                    if (result.Entries[parentKey].ContainsKey(subParentKey))
                    {
                        throw new TranslationSubParentKeyException(subParentKey, parentKey, Resources.xml_entry_corrupted);
                    }

                    result.Entries[parentKey].Add(subParentKey, new Dictionary<string, Dictionary<string, string>>());

                    foreach (XmlNode subSubNode in subParentNode.ChildNodes)
                    {
                        XmlNode categoryNode = subSubNode;
                        if (!categoryNode.HasChildNodes || !(categoryNode is XmlElement))
                        {
                            continue;
                        }

                        var categoryKey = categoryNode.Name.ToLowerInvariant();
                        if (result.Entries[parentKey][subParentKey].ContainsKey(categoryKey))
                        {
                            throw new TranslationCategoryKeyException(categoryKey, subParentKey, parentKey, Resources.xml_entry_corrupted);
                        }

                        // Category dictionaries are created up front in the same way, so a
                        // category whose name nodes are all skipped still exists with no entries.
                        result.Entries[parentKey][subParentKey].Add(categoryKey, new Dictionary<string, string>());

                        foreach (XmlNode subSubSubNode in categoryNode.ChildNodes)
                        {
                            XmlNode nameNode = subSubSubNode;
                            // A name node counts only if its first child is a text node. For
                            // example, <title>Hello</title> is kept, while <title/> or
                            // <title><b>Hi</b></title> is skipped. Unlike the outer levels, this
                            // check alone also excludes empty elements, because FirstChild is then
                            // null.
                            if (!(nameNode is XmlElement) || !(nameNode.FirstChild is XmlText))
                            {
                                continue;
                            }

                            var nameKey = nameNode.Name.ToLowerInvariant();
                            if (result.Entries[parentKey][subParentKey][categoryKey].ContainsKey(nameKey))
                            {
                                throw new TranslationNameKeyException(nameKey, categoryKey, subParentKey, parentKey, Resources.xml_entry_corrupted);
                            }

                            // Only the first text node is stored, so <title>Hi<b>!</b></title>
                            // stores "Hi".
                            result.Entries[parentKey][subParentKey][categoryKey].Add(nameKey, nameNode.FirstChild.InnerText);
                        }
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// Gets a specified text entry.
        /// </summary>
        /// <param name="parent">The entries parent identifier.</param>
        /// <param name="category">The entries category identifier.</param>
        /// <param name="name">The entries name.</param>
        /// <param name="subParent">The entries sub-parent identifier.</param>
        /// <returns>A string containing the requested translation, null if the parent,
        /// subparent category or text name is unknown.</returns>
        public string GetTextEntry(string parent, string subParent, string category, string name)
        {
            // Empty strings are rejected along with null, and both raise ArgumentNullException.
            if (string.IsNullOrEmpty(parent))
            {
                throw new ArgumentNullException("parent");
            }
            if (string.IsNullOrEmpty(subParent))
            {
                throw new ArgumentNullException("subParent");
            }
            if (string.IsNullOrEmpty(category))
            {
                throw new ArgumentNullException("category");
            }
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(Resources.name);
            }

            // Lowercased to match the keys that FromXml stored.
            var parenteLower = parent.ToLowerInvariant();
            var subParentLower = subParent.ToLowerInvariant();
            var categoryLower = category.ToLowerInvariant();
            var nameLower = name.ToLowerInvariant();

            // The levels are checked from outermost to innermost. The first missing key decides
            // which exception is thrown, and it carries the lowercased keys. For example, a known
            // parent and sub-parent with an unknown category throws
            // TranslationCategoryKeyException.
            if (!Entries.ContainsKey(parenteLower))
            {
                throw new TranslationParentKeyException(parenteLower, Resources.no_appropriate_entry_found);
            }

            if (!Entries[parenteLower].ContainsKey(subParentLower))
            {
                throw new TranslationSubParentKeyException(subParentLower, parenteLower, Resources.no_appropriate_entry_found);
            }

            if (!Entries[parenteLower][subParentLower].ContainsKey(categoryLower))
            {
                throw new TranslationCategoryKeyException(categoryLower, subParentLower, parenteLower, Resources.no_appropriate_entry_found);
            }

            if (!Entries[parenteLower][subParentLower][categoryLower].ContainsKey(nameLower))
            {
                throw new TranslationNameKeyException(nameLower, categoryLower, subParentLower, parenteLower, Resources.no_appropriate_entry_found);
            }

            // Entries has a public setter, so values may come from outside FromXml; a stored null
            // is returned as an empty string.
            return Entries[parenteLower][subParentLower][categoryLower][nameLower] ?? string.Empty;
        }

        #endregion
    }
}
