/*
 * Loads a language file in the older XML format into a four-level dictionary and looks strings up
 * in it by four keys. FromXml takes the header from LanguageDescriptor.FromXml. It then walks
 * element names at four nesting depths below the root (parent, subparent, category and name),
 * storing each name lowercased as a key and the text of each name element as the value.
 * GetTextEntry lowercases its keys the same way, so lookups ignore case. Both methods report a
 * duplicate or missing key with the exception type for the depth where it occurred.
 */
#region

using System;
using System.Collections.Generic;
using System.Xml;
using quateza.Sdk.Utilities.MultiLanguage.Exceptions;

#endregion

namespace quateza.Sdk.Utilities.MultiLanguage
{
    /// <summary>
    ///     Stores a complete language file
    /// </summary>
    [Obsolete("Outdated xml format; use XLIF / quateza.Sdk.Localization.Localization instead")]
    public class Translation
    {
        #region Properties

        /// <summary>
        ///     Dictionary of hierarchically labeled strings
        /// </summary>
        public Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, string>>>> Entries
        {
            get
            {
                return this.entries;
            }
            set
            {
                this.entries = value;
            }
        }

        /// <summary>
        /// Indexed as [parent][subParent][category][name]. FromXml stores only lowercase keys, and
        /// GetTextEntry needs this to be set, as FromXml does.
        /// </summary>
        private Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, string>>>> entries;

        /// <summary>
        ///     Language information
        /// </summary>
        public LanguageDescriptor TranslatedLanguage
        {
            get
            {
                return this.translatedLanguage;
            }
            set
            {
                this.translatedLanguage = value;
            }
        }

        private LanguageDescriptor translatedLanguage;

        #endregion

        #region functions

        /// <summary>
        ///     Reads a translation file from an XmlNode
        /// </summary>
        /// <param name="node">XmlNode to read from</param>
        /// <returns>Translation object</returns>
        public static Translation FromXml(XmlNode node)
        {
            // Hold the key currently being read at each depth, so that a duplicate can be reported
            // together with the keys that enclose it.
            string parentKey = null,
                   subParentKey = null,
                   categoryKey = null;

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // Throws before any entries are read when the root is not a valid languagefile
            // element.
            var languageDescriptor = LanguageDescriptor.FromXml(node);

            var translation = new Translation
                              {
                                  TranslatedLanguage = languageDescriptor,
                                  Entries = new Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, string>>>>()
                              };

            foreach (XmlNode currentParentNode in node.ChildNodes)
            {
                // At the first three depths, nodes without children or that are not elements are
                // skipped, so text, comments and empty elements there add no key.
                if (!currentParentNode.HasChildNodes)
                {
                    continue;
                }

                if (currentParentNode is XmlElement == false)
                {
                    continue;
                }

                // Keys are lowercased with the invariant culture, so sibling elements named Menu
                // and MENU collide and throw TranslationParentKeyException.
                parentKey = currentParentNode.Name.ToLowerInvariant();

                if (translation.Entries.ContainsKey(parentKey))
                {
                    throw new TranslationParentKeyException(parentKey, "A parent key must occure only once and may not differ in case!");
                }

                // The inner dictionary is added before its children are read, so a parent whose
                // children are all skipped still appears, holding an empty dictionary; the same
                // holds at the next two depths.
                translation.Entries.Add(parentKey, new Dictionary<string, Dictionary<string, Dictionary<string, string>>>());

                foreach (XmlNode currentSubParentNode in currentParentNode.ChildNodes)
                {
                    if (!currentSubParentNode.HasChildNodes)
                    {
                        continue;
                    }

                    if (currentSubParentNode is XmlElement == false)
                    {
                        continue;
                    }

                    subParentKey = currentSubParentNode.Name.ToLowerInvariant();

                    if (translation.Entries[parentKey].ContainsKey(subParentKey))
                    {
                        throw new TranslationSubParentKeyException(subParentKey, parentKey, "A parent key must occure only once and may not differ in case!");
                    }

                    translation.Entries[parentKey].Add(subParentKey, new Dictionary<string, Dictionary<string, string>>());

                    foreach (XmlNode category in currentSubParentNode.ChildNodes)
                    {
                        if (!category.HasChildNodes || !(category is XmlElement))
                        {
                            continue;
                        }

                        categoryKey = category.Name.ToLowerInvariant();

                        if (translation.Entries[parentKey][subParentKey].ContainsKey(categoryKey))
                        {
                            throw new TranslationCategoryKeyException(categoryKey, subParentKey, parentKey, "A parent key must occure only once and may not differ in case!");
                        }

                        translation.Entries[parentKey][subParentKey].Add(categoryKey, new Dictionary<string, string>());

                        foreach (XmlNode categroyValue in category.ChildNodes)
                        {
                            if (!(categroyValue is XmlElement))
                            {
                                continue;
                            }

                            var nameKey = categroyValue.Name.ToLowerInvariant();

                            // Only name elements whose first child is a text node are stored.
                            // Elements that are empty or begin with a CDATA section, comment or
                            // child element are skipped, and the stored value is that first text
                            // node alone.
                            if (!(categroyValue.FirstChild is XmlText))
                            {
                                continue;
                            }

                            if (translation.Entries[parentKey][subParentKey][categoryKey].ContainsKey(nameKey))
                            {
                                throw new TranslationNameKeyException(nameKey, categoryKey, subParentKey, parentKey, "A parent key must occure only once and may not differ in case!");
                            }

                            // Example: a root holding Menu, then File, then Items, then Open with
                            // the text "Open file" stores Entries["menu"]["file"]["items"]["open"]
                            // = "Open file".
                            translation.Entries[parentKey][subParentKey][categoryKey].Add(nameKey, categroyValue.FirstChild.InnerText);
                        }
                    }
                }
            }

            return translation;
        }

        /// <summary>
        ///     Gets a string from the translation
        /// </summary>
        /// <param name="parent">Parent element</param>
        /// <param name="subParent">SubParent element</param>
        /// <param name="category">Category</param>
        /// <param name="name">Name</param>
        /// <returns>Translated string or empty string</returns>
        /// <exception cref="TranslationParentKeyException">No parent element with the specified key was found</exception>
        /// <exception cref="TranslationSubParentKeyException">No subParent element with the specified key was found</exception>
        /// <exception cref="TranslationCategoryKeyException">No category with the specified key was found</exception>
        /// <exception cref="TranslationNameKeyException">No name with the specified key was found</exception>
        public string GetTextEntry(string parent, string subParent, string category, string name)
        {
            // An empty argument is rejected just like a null one, both with ArgumentNullException.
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
                throw new ArgumentNullException("name");
            }

            // Lowercasing with the invariant culture matches how FromXml stored the keys, so
            // "Menu" finds the entry read from an element named Menu.
            var realParent = parent.ToLowerInvariant();
            var realSubParent = subParent.ToLowerInvariant();
            var realCategory = category.ToLowerInvariant();
            var realName = name.ToLowerInvariant();

            // Depths are checked from the outermost in, so the exception names the first missing
            // level. A missing category throws TranslationCategoryKeyException even if the name
            // would also be absent.
            if (!Entries.ContainsKey(realParent))
            {
                throw new TranslationParentKeyException(realParent, "No translation for parent key found!");
            }

            if (!Entries[realParent].ContainsKey(realSubParent))
            {
                throw new TranslationSubParentKeyException(realSubParent, realParent, "No translation for parent key found!");
            }

            if (!Entries[realParent][realSubParent].ContainsKey(realCategory))
            {
                throw new TranslationCategoryKeyException(realCategory, realSubParent, realParent, "No translation for parent key found!");
            }

            if (!Entries[realParent][realSubParent][realCategory].ContainsKey(realName))
            {
                throw new TranslationNameKeyException(realName, realCategory, realSubParent, realParent, "No translation for parent key found!");
            }

            // A null stored value, which can occur because Entries can be replaced from outside,
            // is returned as an empty string.
            return Entries[realParent][realSubParent][realCategory][realName] ?? string.Empty;
        }

        #endregion
    }
}
