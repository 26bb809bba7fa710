/*
 * Exception that carries the three keys naming a translation category, ParentKey, SubParentKey and
 * CategoryKey, each in a settable property. Translation raises it for a duplicate or missing
 * category key. The constructor takes the keys from the innermost outward and then the message,
 * but it builds the base message from the outermost key inward, after the message text. For
 * example, message "Missing" with parent "menu", subparent "file" and category "items" gives
 * "Missing [menu]-[file]-[items]".
 */
#region

using System;

#endregion

namespace quateza.Sdk.Utilities.MultiLanguage.Exceptions
{
    public class TranslationCategoryKeyException : ApplicationException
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
        /// A null key is written as empty text between its brackets, since string.Format formats
        /// null arguments as empty strings.
        /// </summary>
        public TranslationCategoryKeyException(string categoryKey, string subParentKey, string parentKey, string message)
            : base(string.Format("{0} [{1}]-[{2}]-[{3}]", message, parentKey, subParentKey, categoryKey))
        {
            ParentKey = parentKey;
            CategoryKey = categoryKey;
            SubParentKey = subParentKey;
        }

        #endregion
    }
}
