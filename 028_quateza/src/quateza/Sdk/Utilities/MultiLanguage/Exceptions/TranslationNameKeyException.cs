/*
 * Exception that carries all four keys of a translation entry, ParentKey, SubParentKey,
 * CategoryKey and NameKey, each in a settable property. Translation raises it for a duplicate name
 * key while reading and for a missing one during lookup. The constructor takes the keys from the
 * innermost outward and then the message. The base message lists the keys from the outermost
 * inward after the message text. For example, "Missing" with parent "menu", subparent "file",
 * category "items" and name "open" gives "Missing [menu]-[file]-[items]-[open]".
 */
#region

using System;

#endregion

namespace quateza.Sdk.Utilities.MultiLanguage.Exceptions
{
    public class TranslationNameKeyException : ApplicationException
    {
        #region Properties

        public string CategoryKey
        {
            get
            {
                return this.categoryKey;
            }
            set
            {
                this.categoryKey = value;
            }
        }

#pragma warning disable CA2235 // Mark all non-serializable fields
        private string categoryKey;
#pragma warning restore CA2235 // Mark all non-serializable fields

        public string NameKey
        {
            get
            {
                return this.nameKey;
            }
            set
            {
                this.nameKey = value;
            }
        }

#pragma warning disable CA2235 // Mark all non-serializable fields
        private string nameKey;
#pragma warning restore CA2235 // Mark all non-serializable fields

        public string ParentKey
        {
            get
            {
                return this.parentKey;
            }
            set
            {
                this.parentKey = value;
            }
        }

#pragma warning disable CA2235 // Mark all non-serializable fields
        private string parentKey;
#pragma warning restore CA2235 // Mark all non-serializable fields

        public string SubParentKey
        {
            get
            {
                return this.subParentKey;
            }
            set
            {
                this.subParentKey = value;
            }
        }

#pragma warning disable CA2235 // Mark all non-serializable fields
        private string subParentKey;
#pragma warning restore CA2235 // Mark all non-serializable fields

        #endregion

        #region Constructors

        /// <summary>
        /// Argument order is name, category, subparent, parent, the reverse of the order in the
        /// message, so callers must pass the innermost key first.
        /// </summary>
        public TranslationNameKeyException(string nameKey, string categoryKey, string subParentKey, string parentKey, string message)
            : base(string.Format("{0} [{1}]-[{2}]-[{3}]-[{4}]", message, parentKey, subParentKey, categoryKey, nameKey))
        {
            ParentKey = parentKey;
            CategoryKey = categoryKey;
            NameKey = nameKey;
            SubParentKey = subParentKey;
        }

        #endregion
    }
}
